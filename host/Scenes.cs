/*
 * The engine's scene loading, host side: the scene assets are not written, so each scene the game
 * loads by name is built here when SceneManager raises sceneLoaded, as its asset would be loaded.
 * A name with no builder ("paywall", which holds none of the game's scripts) loads empty. Below
 * are the building blocks the scene builders share: blank objects with the components the
 * scripts look up.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase)
    {
        { "splash", SplashScene.Build },
        { "loading", LoadingScene.Build },
        { "mainmenu", MainMenuScene.Build },
        { "level", LevelScene.Build },
        { "map", MapScene.Build },
        { "intro", IntroScenes.BuildIntro },
        { "intro2", IntroScenes.BuildIntro2 },
        { "credits", CreditsScene.Build },
        { "editor", EditorScene.Build },
    };

    static bool listening;

    /// <summary>Builds each scene as SceneManager loads it (once per process).</summary>
    public static void Listen()
    {
        if (listening)
            return;
        listening = true;
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Action build;
            if (builders.TryGetValue(scene.name, out build))
                build();
        };
    }

    // ---- Building blocks ----

    /// <summary>A scene root, built inactive so that its fields are set before it wakes.</summary>
    public static GameObject Root(string name, bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>A child, parented before it gets components (so an asset's child stays asset).</summary>
    public static GameObject Child(string name, Transform parent, bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    public static TextMeshProUGUI Label(string name, Transform parent)
    {
        return Child(name, parent, true).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>A world text, with the renderer Unity's TextMeshPro brings along.</summary>
    public static TextMeshPro WorldLabel(string name, Transform parent)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<Renderer>();
        return go.AddComponent<TextMeshPro>();
    }

    /// <summary>A dialog as a canvas holds it: hidden until Dialogs.ShowDialog.</summary>
    public static Dialog Form(string name, Transform parent)
    {
        GameObject go = Child(name, parent, true);
        go.SetActive(false);
        return go.AddComponent<Dialog>();
    }

    /// <summary>A button under parent whose click calls handler, as the scene wires it.</summary>
    public static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction handler)
    {
        Button button = Child(name, parent, true).AddComponent<Button>();
        button.onClick.AddPersistentListener(handler);
        return button;
    }

    /// <summary>The black image behind a dialog, which Dialogs fades in and out with it.</summary>
    public static Dialog Behind(Dialog dialog)
    {
        dialog.Black = Child("Black", dialog.transform, true).AddComponent<Image>();
        dialog.Black.color = Color.black;
        return dialog;
    }

    /// <summary>Ok (focused on show, pressed by Return) and Cancel (pressed by Escape).</summary>
    public static void OkCancel(Dialog dialog, UnityEngine.Events.UnityAction ok, UnityEngine.Events.UnityAction cancel)
    {
        dialog.OkButton = Button("btOk", dialog.transform, ok);
        dialog.EscapeButton = Button("btCancel", dialog.transform, cancel);
        dialog.FocusOnShow = dialog.OkButton;
    }

    public static Toggle Toggle(string name, Transform parent, UnityEngine.Events.UnityAction<bool> handler = null)
    {
        Toggle toggle = Child(name, parent, true).AddComponent<Toggle>();
        if (handler != null)
            toggle.onValueChanged.AddPersistentListener(handler);
        return toggle;
    }

    /// <summary>Blank placeholder sprites with the names the code asks for (the art is missing).</summary>
    public static List<Sprite> Sprites(params string[] names)
    {
        var list = new List<Sprite>();
        foreach (string n in names)
        {
            Sprite s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f), 100);
            s.name = n;
            list.Add(s);
        }
        return list;
    }
}
