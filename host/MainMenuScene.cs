/*
 * The "mainmenu" scene as the engine would load it: its EventSystem, MainMenu with the fields its
 * Start and FixedUpdate read (the welcome line, the build label, the editor button), the menu's
 * buttons wired to its handlers, and its dialogs: creating a player, the error message, the
 * player picker with its six slots and the delete confirmation.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Scenes;

public static class MainMenuScene
{
    public static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject root = Root("MainMenu", true);
        var menu = root.AddComponent<MainMenu>();
        Transform t = root.transform;
        menu.edWelcome = Label("edWelcome", t);
        menu.BuildVersion = Label("BuildVersion", t);
        Button("btPlay", t, menu.Play);
        Button("btChangePlayer", t, menu.ChangePlayer);
        Button("btOptions", t, menu.Options);
        Button("btExtras", t, menu.Extras);
        Button("btQuit", t, menu.Quit);
        menu.btLevelEditor = Button("btLevelEditor", t, menu.LevelEditor).gameObject;
        menu.formPlayers = BuildPlayers(t);
        menu.formCreatePlayer = BuildCreatePlayer(t);
        menu.formError = BuildError(t);
        root.SetActive(true);
    }

    static Dialog BuildCreatePlayer(Transform parent)
    {
        Dialog dialog = Behind(Form("formCreatePlayer", parent));
        var create = dialog.gameObject.AddComponent<interfaceCreatePlayer>();
        create.edName = Child("edName", dialog.transform, true).AddComponent<TMP_InputField>();
        Child("Caret", create.edName.transform, true).AddComponent<TMP_SelectionCaret>();
        OkCancel(dialog, create.NewPlayerOk, create.CloseNewPlayer);
        create.btCancel = dialog.EscapeButton;
        return dialog;
    }

    static formError BuildError(Transform parent)
    {
        Dialog dialog = Behind(Form("formError", parent));
        var error = dialog.gameObject.AddComponent<formError>();
        error.message = Label("message", dialog.transform);
        dialog.OkButton = dialog.EscapeButton = Button("btOk", dialog.transform, error.CloseError);
        return error;
    }

    /// <summary>
    /// The player picker: slots Player1..Player6, each a toggle with its name label that, turned
    /// on by a click, selects its own index.
    /// </summary>
    static RectTransform BuildPlayers(Transform parent)
    {
        Dialog dialog = Behind(Form("formPlayers", parent));
        var players = dialog.gameObject.AddComponent<MainMenu_Players>();
        players.Background = Child("Background", dialog.transform, true);
        players.ToggleGroup = players.Background.AddComponent<ToggleGroup>();
        for (int i = 1; i <= 6; i++)
        {
            Toggle slot = Toggle("Player" + i, players.Background.transform);
            Label("ButtonLabel", slot.transform);
            slot.group = players.ToggleGroup;
            int index = i - 1;
            slot.onValueChanged.AddListener(on => { if (on) players.SetSelectedIndex(index); });
            players.PlayersList.Add(slot);
        }
        players.btNew = Button("btNew", dialog.transform, players.New);
        players.btDelete = Button("btDelete", dialog.transform, players.Delete);
        dialog.OkButton = Button("btOk", dialog.transform, players.Ok);
        dialog.FocusOnShow = dialog.OkButton;

        Dialog delete = Behind(Form("dialogDeletePlayer", parent));
        var form = delete.gameObject.AddComponent<formDeletePlayer>();
        players.deleteplayertext = Label("deleteplayertext", delete.transform);
        OkCancel(delete, form.DeletePlayerOk, form.DeletePlayerCancel);
        players.dialogDeletePlayer = delete;
        return (RectTransform)dialog.transform;
    }
}
