/*
 * Loads scenes in two steps. LoadLevel records the target in static fields, blocks UI input,
 * clears modal dialogs, and after a fade to black loads the "loading" scene. This component,
 * placed in that scene, reads the target in Start, loads it asynchronously with activation held
 * back, and animates a progress bar. It then fades out and lets the target scene activate in
 * ExitNow. The static fields are what carry the target from one scene to the next.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public TMPro.TextMeshProUGUI label;
    public string LoadingText;
    public Image Progress;
    public bool ClickToContinue;
    public static string LevelToLoad = "mainmenu";
    AsyncOperation async;
    /// <summary>
    /// True from LoadLevel until ExitNow lets the new scene activate.
    /// </summary>
    public static bool LoadingNow = false;
    public ParticleSystem ParticleSystem;
    public ParticleSystem ParticleSystem2;
    /// <summary>
    /// Records every level loaded except the credits, which are left out.
    /// </summary>
    public static string LastLevelLoaded = "";
    public CanvasGroup CanvasGroup;
    // Start is called before the first frame update
    void Start()
    {
        CanvasGroup.alpha = 0;
        LoadingText = LocalizationManager.GetTranslation("loading");
        label.text = LoadingText + "...";
        StartCoroutine(LoadScene());
        ParticleSystem.Play();

        ParticleSystem.GetComponent<Renderer>().material.SetColor("_TintColor",
            new Color(1f, 1, 0.7f));

        ParticleSystem2.Play();
        ParticleSystem2.GetComponent<Renderer>().material.SetColor("_TintColor",
            new Color(1f, 1, 0.7f));

    }
    /// <summary>
    /// Particle tint alpha follows the panel's fade and reaches 0.7 when the panel is fully shown.
    /// </summary>
    void Update()
    {
        ParticleSystem.GetComponent<Renderer>().material.SetColor("_TintColor",
            new Color(1f, 1, 1f, CanvasGroup.alpha * 0.7f));

        ParticleSystem2.GetComponent<Renderer>().material.SetColor("_TintColor",
            new Color(1f, 1, 1, CanvasGroup.alpha * 0.7f));
    }

    public void ExitNow()
    {
        

        Main.main.BlockedUITickCount = 0.5f;
        LoadingNow = false;
        // The scene load started in LoadScene was held at activation; this lets it finish and
        // switch scenes.
        async.allowSceneActivation = true;
        Main.main.FadeOutBlack();

    }

    public static void LoadLevel(string _Level)
    {
        if (_Level != "credits")
        {
            LastLevelLoaded = _Level;
        }

        LoadingNow = true;
        // Must be set before the "loading" scene starts, because its Start reads it.
        LevelToLoad = _Level;

        Main.main.SetBlockedUITickCount(100);
        Dialogs.Modals.Clear();
        LoadingScreen.LevelToLoad = _Level;
        Main.main.FadeInBlack(() => {  SceneManager.LoadSceneAsync("loading"); });
    }

    /// <summary>
    /// The bar width is 55 + 427 × progress, so it runs from 55 at 0 to 482 at 1; at 0.5 it is
    /// 268.5. The first loop adds 0.01 per step but never passes the real load progress, which
    /// Unity stops at 0.9 while activation is held. The second loop then fills the last tenth on
    /// its own.
    /// </summary>
    IEnumerator LoadScene()
    {
        Progress.GetComponent<RectTransform>().sizeDelta = new Vector2(55, 28);
        async = SceneManager.LoadSceneAsync(LevelToLoad);
        async.allowSceneActivation = false;
        CanvasGroup.DOFade(1, 0.5f);
        yield return new WaitForSeconds(0.5f);
        float progress = 0;
        while (progress < 0.9f)
        {
            if (progress < async.progress)
            {
                progress += 0.01f;

            }
            yield return new WaitForSeconds(0.01f);
            Progress.GetComponent<RectTransform>().sizeDelta = new Vector2(55 +( 427 * progress), 28);

        }


        while (progress < 1f)
        {
            progress += 0.01f;

            yield return new WaitForSeconds(0.01f);
            Progress.GetComponent<RectTransform>().sizeDelta = new Vector2(55 + (427 * progress), 28);

        }
        async.allowSceneActivation = false;
        Progress.GetComponent<RectTransform>().sizeDelta = new Vector2(482, 28);
        CanvasGroup.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ExitNow();
    }
}
