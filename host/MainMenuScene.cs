/*
 * The "mainmenu" scene as the engine would load it: MainMenu with the fields its Start and
 * FixedUpdate read (the welcome line, the build label, the editor button and the create-player
 * dialog), and the menu's buttons wired to its handlers.
 */
using UnityEngine;
using static Scenes;

public static class MainMenuScene
{
    public static void Build()
    {
        GameObject root = Root("MainMenu", true);
        var menu = root.AddComponent<MainMenu>();
        Transform t = root.transform;
        menu.edWelcome = Label("edWelcome", t);
        menu.BuildVersion = Label("BuildVersion", t);
        menu.formCreatePlayer = Form("formCreatePlayer", t);
        Button("btPlay", t, menu.Play);
        Button("btChangePlayer", t, menu.ChangePlayer);
        Button("btOptions", t, menu.Options);
        Button("btExtras", t, menu.Extras);
        Button("btQuit", t, menu.Quit);
        menu.btLevelEditor = Button("btLevelEditor", t, menu.LevelEditor).gameObject;
        root.SetActive(true);
    }
}
