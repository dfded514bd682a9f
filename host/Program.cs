/*
 * The start: plays the Unity player's part for the game's first scene. It builds the scene's
 * objects that Main's inspector fields point at, registers the prefabs that Main.LoadPrefabs
 * loads, adds Main and runs the frame loop for a while, then stops it and returns.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

FirstScene.Build();
FrameLoop.Run(120);
FrameLoop.Stop();
return 0;

public static class FirstScene
{
    /// <summary>
    /// Builds the first scene as the engine would load it; Main wakes once its fields are set,
    /// and starts with the first frame.
    /// </summary>
    public static Main Build()
    {
        foreach (string form in new[] { "formOptions", "formQuitGame", "formGameMode", "formDifficulty", "formExtras", "formTutorial" })
            Resources.Prefab("Prefabs/" + form).AddComponent<Dialog>();

        GameObject cursor = Resources.Prefab("Prefabs/Cursor");
        Child("Trail", cursor.transform).AddComponent<ParticleSystem>();
        cursor.AddComponent<GameCursor>().Image = cursor.AddComponent<Image>();

        var mainObject = new GameObject("Main");
        mainObject.SetActive(false);
        Main main = mainObject.AddComponent<Main>();
        // The canvases sit under Main, so they are kept with it across scene loads.
        main.Canvas = Child("Canvas", mainObject.transform).AddComponent<Canvas>();
        main.CanvasFront = Child("CanvasFront", mainObject.transform).AddComponent<Canvas>();
        main.BlackFront = Child("BlackFront", main.CanvasFront.transform).AddComponent<Image>();
        main.BlackFront.gameObject.AddComponent<CanvasGroup>();
        main.BlockUI = (RectTransform)Child("BlockUI", main.CanvasFront.transform).transform;
        Transform buildPanel = Child("BuildPanel", main.CanvasFront.transform).transform;
        main.BuildVersion = Child("BuildVersion", buildPanel).AddComponent<TextMeshProUGUI>();
        main.BuildFPS = Child("BuildFPS", main.CanvasFront.transform).AddComponent<TextMeshProUGUI>();
        mainObject.SetActive(true);
        return main;
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }
}
