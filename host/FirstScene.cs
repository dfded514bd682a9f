/*
 * The game's first scene as the engine would load it: Main, with the objects its inspector fields
 * point at, the MasterAudio object and the prefabs Main.LoadPrefabs loads (MainDialogs), and
 * PublisherSplash, which shows the splash images and goes on to "splash". The scenes the game
 * loads later are built by Scenes.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class FirstScene
{
    /// <summary>
    /// Builds the first scene; Main and PublisherSplash wake once their fields are set, and start
    /// with the first frame.
    /// </summary>
    public static Main Build()
    {
        Main main = BuildMain();
        GameObject splash = Root("PublisherSplash", true);
        var publisher = splash.AddComponent<PublisherSplash>();
        splash.AddComponent<Canvas>();
        publisher.SplashSprites = Child("SplashSprites", splash.transform, true).AddComponent<Image>();
        publisher.Black = Child("Black", splash.transform, true).AddComponent<Image>();
        publisher.Black.color = Color.black;
        publisher.Splash1 = Sprites("splash1")[0];
        splash.SetActive(true);
        return main;
    }

    /// <summary>
    /// Main alone, as a scene that is played on its own in the editor starts from it; Main wakes
    /// once its fields are set.
    /// </summary>
    public static Main BuildMain()
    {
        Listen();
        MainDialogs.Build();

        GameObject cursor = Resources.Prefab("Prefabs/Cursor");
        Child("Trail", cursor.transform, true).AddComponent<ParticleSystem>();
        cursor.AddComponent<GameCursor>().Image = cursor.AddComponent<Image>();

        var mainObject = new GameObject("Main");
        mainObject.SetActive(false);
        Main main = mainObject.AddComponent<Main>();
        // The canvases sit under Main, so they are kept with it across scene loads.
        main.Canvas = Child("Canvas", mainObject.transform, true).AddComponent<Canvas>();
        main.CanvasFront = Child("CanvasFront", mainObject.transform, true).AddComponent<Canvas>();
        main.BlackFront = Child("BlackFront", main.CanvasFront.transform, true).AddComponent<Image>();
        main.BlackFront.gameObject.AddComponent<CanvasGroup>();
        main.BlockUI = (RectTransform)Child("BlockUI", main.CanvasFront.transform, true).transform;
        Transform buildPanel = Child("BuildPanel", main.CanvasFront.transform, true).transform;
        main.BuildVersion = Child("BuildVersion", buildPanel, true).AddComponent<TextMeshProUGUI>();
        main.BuildFPS = Child("BuildFPS", main.CanvasFront.transform, true).AddComponent<TextMeshProUGUI>();
        // The sound device, kept with Main across scene loads as its canvases are.
        Child("MasterAudio", mainObject.transform).AddComponent<MasterAudio>();
        mainObject.SetActive(true);
        return main;
    }
}
