/*
 * Plays a timed opening sequence, then loads the "map" level. Start hides the caption and starts
 * the ShowIntro coroutine. The coroutine fades in from black, pans and zooms the intro picture
 * while its blurred copy pulses, then covers it with a black layer and types out the caption. The
 * whole sequence adds up to about 20 seconds before the load. Skip stops the coroutine and loads
 * the map at once.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Intro : MonoBehaviour
{
    public SpriteRenderer Black;
    public SpriteRenderer Intro01;
    public SpriteRenderer Intro01_Blur;
    public SpriteRenderer IntroBlack;
    public GameObject btSkip;
    public TMPro.TextMeshPro labelText;


    void Start()
    {
        labelText.gameObject.SetActive(false);
        Black.gameObject.SetActive(true);
        StartCoroutine(ShowIntro());
    }
    IEnumerator ShowIntro()
    {
        IntroBlack.gameObject.SetActive(false);
        labelText.maxVisibleCharacters = 0;

        MasterAudio.PlaySound("wind");
        Intro01.gameObject.SetActive(true);
        Intro01_Blur.gameObject.SetActive(true);

        Black.gameObject.SetActive(true);
        Black.DOFade(0, 1);

        // The pan and zoom begin 2 seconds in. The 8-second path runs while the blur pulses to
        // 0.5, 1, 0.3 and 1 at 2-second steps.
        yield return new WaitForSeconds(2);
        Intro01.transform.DOScale(1.1f, 2);
        Intro01.transform.DOPath(new[] { new Vector3(-87, 19), new Vector3(-19, 37), new Vector3(62, -25), new Vector3(0, 0) }, 8, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InOutSine);
        Intro01_Blur.DOFade(.5f, 2).SetEase(Ease.InOutSine);
        yield return new WaitForSeconds(2);

        Intro01_Blur.DOFade(1, 2).SetEase(Ease.InOutSine);
        yield return new WaitForSeconds(2);

        Intro01_Blur.DOFade(.3f, 2).SetEase(Ease.InOutSine);
        yield return new WaitForSeconds(2);

        Intro01_Blur.DOFade(1, 2).SetEase(Ease.InOutSine);
        yield return new WaitForSeconds(2);

        // The blur fades out over 3 seconds while the zoom returns to normal size. The 4-second
        // wait covers this.
        Intro01_Blur.DOFade(0, 3).SetEase(Ease.InOutSine);
        Intro01.transform.DOScale(1, .5f);
        yield return new WaitForSeconds(4);

        IntroBlack.transform.gameObject.SetActive(true);
        IntroBlack.color = new Color(1, 1, 1, 0);
        IntroBlack.DOFade(1, 0.5f);
        labelText.gameObject.SetActive(true);
        // The caption reveals over 1 second, starting after the 0.5-second black fade.
        labelText.DOMaxVisibleCharacters(labelText.text.Length, 1).SetDelay(0.5f);
        MasterAudio.PlaySound("dialog01");
        yield return new WaitForSeconds(6);
        LoadingScreen.LoadLevel("map");
    }

    /// <summary>
    /// Reveals the translated text in a third of Duration. It returns Duration plus Delay so the
    /// caller knows how long to wait.
    /// </summary>
    public float ShowText(string Tag, float Duration, float Delay = 0.3f)
    {
        labelText.gameObject.SetActive(true);
        labelText.text = I2.Loc.LocalizationManager.GetTranslation(Tag); //Language
        labelText.maxVisibleCharacters = 0;
        DOTween.To(() => labelText.maxVisibleCharacters, x => labelText.maxVisibleCharacters = x, labelText.text.Length, Duration / 3).SetEase(Ease.Linear);
        return Duration + Delay;
    }
    // Update is called once per frame
    void Update()
    {

    }
    public void Skip()
    {
        // Stopping the coroutine keeps the scheduled load at the end of ShowIntro from running a
        // second time.
        StopAllCoroutines();
        LoadingScreen.LoadLevel("map");
    }

}
