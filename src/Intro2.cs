/*
 * Plays a scripted opening cutscene as one coroutine, then loads the map scene. Start hides the
 * caption, shows the black cover and launches ShowIntro, which fires DOTween fades, moves, scales
 * and shakes and spaces them with fixed waits that add up to 21 seconds before the scene change.
 * ShowText types localized captions into the shared label by tweening its visible-character count.
 * Skip cuts the sequence short and loads the map at once.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro2 : MonoBehaviour
{
    public SpriteRenderer Black;
    public SpriteRenderer Intro01;
    public SpriteRenderer IntroBlack;
    public SpriteRenderer Sophie;
    public SpriteRenderer Intro02;
    public SpriteRenderer Sophie2;

    public SpriteRenderer Rock1;
    public SpriteRenderer Rock2;
    public SpriteRenderer Rock3;
    public SpriteRenderer Rock4;

    public GameObject btSkip;

    public TextMeshPro labelText;

    // Start is called before the first frame update
    void Start()
    {
        labelText.gameObject.SetActive(false);
        Black.gameObject.SetActive(true);
        StartCoroutine(ShowIntro());
    }

    /// <summary>
    /// Each tween runs on its own; only the WaitForSeconds calls set the pacing, so changing a
    /// tween's duration does not shift what follows.
    /// </summary>
    IEnumerator ShowIntro()
    {
        Intro02.gameObject.SetActive(false);
        IntroBlack.gameObject.SetActive(false);
        labelText.maxVisibleCharacters = 0;
        Sophie.transform.localPosition = new Vector3(-116, -241, -200);
        Sophie.color = new Color(1f, 1f, 1f, 0f);

        MasterAudio.PlaySound("wind");

        Intro01.gameObject.SetActive(true);
        Black.DOFade(0, 1f);

        yield return new WaitForSeconds(1f);

        Sophie.DOFade(1, 3f).SetEase(Ease.InOutSine);
        Sophie.transform.DOLocalMove(new Vector3(-51, -164, -200), 3).SetEase(Ease.InOutSine);
        Sophie.transform.DOScale(Vector3.one, 3).SetEase(Ease.InOutSine);

        Intro01.transform.DOScale(Vector3.one * 1.2f, 6f);
        Intro01.transform.DOLocalMove(new Vector3(0, 100, 0), 6);

        yield return new WaitForSeconds(2f);

        IntroBlack.transform.gameObject.SetActive(true);
        IntroBlack.color = new Color(1f, 1f, 1f, 0f);
        IntroBlack.DOFade(1, 0.5f);
        labelText.gameObject.SetActive(true);

        // The returned duration is not used here; the waits below decide when the next caption
        // appears.
        ShowText("dialog80", 1f, 0f);
        MasterAudio.PlaySound("dialog80", 2f, null, 0.5f);

        yield return new WaitForSeconds(4f);

        ShowText("dialog81", 2f, 0f);
        MasterAudio.PlaySound("dialog81");

        yield return new WaitForSeconds(3f);

        MasterAudio.PlaySound("sfx_earthquake");
        Intro01.transform.DOShakeRotation(5f, 5f, 10, 90);

        yield return new WaitForSeconds(2f);
        // Turning it off and then on makes Unity run the object's disable and enable callbacks
        // before it fades in from zero alpha.
        Intro02.gameObject.SetActive(false);
        Intro02.gameObject.SetActive(true);
        Intro02.color = new Color(1f, 1f, 1f, 0f);
        Intro02.DOFade(1, 1f);

        yield return new WaitForSeconds(1f);
        Intro02.transform.localScale = Vector3.one * 1.2f;
        Intro02.transform.DOShakeRotation(5f, 5f, 10, 90);
        Intro02.transform.DOScale(1.05f, 5);

        yield return new WaitForSeconds(3f);

        IntroBlack.DOFade(0, 0.5f);
        labelText.DOFade(0, 0.5f);

        yield return new WaitForSeconds(2f);

        Sophie2.transform.localPosition = new Vector3(646, 743, -130);
        Sophie2.transform.DOLocalMove(new Vector3(-774, -832, -130), 3);

        // SetRelative makes each rock move by this offset from wherever it stands, not to this
        // point.
        Rock1.transform.DOLocalMove(new Vector3(-40, -100, -1), 3).SetRelative();
        Rock2.transform.DOLocalMove(new Vector3(-40, -100, -1), 3).SetRelative();
        Rock3.transform.DOLocalMove(new Vector3(-40, -100, -1), 3).SetRelative();
        Rock4.transform.DOLocalMove(new Vector3(-40, -100, -1), 3).SetRelative();

        // FastBeyond360 keeps the full signed turn, so Rock3 spins -220 degrees instead of taking
        // the shorter 140 degree way.
        Rock1.transform.DOLocalRotate(new Vector3(0, 0, -180), 3, RotateMode.FastBeyond360).SetRelative();
        Rock2.transform.DOLocalRotate(new Vector3(0, 0, -120), 3, RotateMode.FastBeyond360).SetRelative();
        Rock3.transform.DOLocalRotate(new Vector3(0, 0, -220), 3, RotateMode.FastBeyond360).SetRelative();
        Rock4.transform.DOLocalRotate(new Vector3(0, 0, -100), 3, RotateMode.FastBeyond360).SetRelative();

        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene("map");
    }

    /// <summary>
    /// Sets the label to the translated text for Tag and reveals it letter by letter over a third
    /// of Duration. For Duration 2 and the default Delay, the reveal takes about 0.67 seconds and
    /// the method returns 2.3, the time a caller may wait before the next line.
    /// </summary>
    public float ShowText(string Tag, float Duration, float Delay = 0.3f)
    {
        labelText.gameObject.SetActive(true);

        labelText.text = LocalizationManager.GetTranslation(Tag);
        labelText.maxVisibleCharacters = 0;

        DOTween.To(() => labelText.maxVisibleCharacters, x => labelText.maxVisibleCharacters = x, labelText.text.Length, Duration / 3).SetEase(Ease.Linear);
        return Duration + Delay;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stopping the coroutine keeps its pending LoadScene from running after this one.
    /// </summary>
    public void Skip()
    {
        StopAllCoroutines();
        SceneManager.LoadScene("map");
    }
}
