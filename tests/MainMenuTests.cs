/*
 * The main menu as the host builds it, through its buttons: the start, Play and the editor, a new
 * player and its errors, the player picker and its limits, mode and difficulty, and quitting the
 * game (in a child process, since the game ends its own process). MenuTest is the base of these
 * tests and of the dialog tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The helpers here read Main.main, MainMenu.instance and Dialogs.Modals rather than anything held
/// by the test, so they only work after Menu, or a build done the same way, has set those up in the
/// current test.
/// </summary>
public abstract class MenuTest : GameTest
{
    /// <summary>
    /// Main as the first scene starts it, these players in the save (the first active), then the
    /// host's "mainmenu" loaded and a second of frames, so the menu is up and its fade done.
    /// </summary>
    protected static Main Menu(params string[] players)
    {
        Main main = FirstScene.BuildMain();
        // One frame runs Main's first update before any player is written into its save data; the
        // test with no player and the editor test follow the same order.
        FrameLoop.Frame();
        // Names are added in argument order, so index 0 is the first name. Nothing here checks for
        // duplicates or for more players than the picker allows.
        foreach (string name in players)
            main.SaveData.playerList.Add(new Player(name));
        // With no names, ActivePlayerIndex is left as Main set it.
        if (players.Length > 0)
            main.SaveData.ActivePlayerIndex = 0;
        SceneManager.LoadScene("mainmenu");
        FrameLoop.RunFor(1);
        return main;
    }

    /// <summary>A click on the button at path under root, then a second for the dialogs to open or close.</summary>
    protected static void Click(Component root, string path, float wait = 1)
    {
        GameTest.Click(root, path);
        // A wait of 0 returns straight after the click, so a test can read
        // LoadingScreen.LastLevelLoaded before anything else runs.
        FrameLoop.RunFor(wait);
    }

    protected static void Click(string path, float wait = 1)
    {
        // Paths are relative to the menu, so "formPlayers/btOk" reaches a button inside one of its
        // child dialogs.
        Click(MainMenu.instance, path, wait);
    }

    protected static Dialog Top
    {
        // With no modal open the index is -1, so tests check for no dialog with Assert.Empty on
        // Dialogs.Modals rather than by reading Top.
        get { return Dialogs.Modals[Dialogs.Modals.Count - 1]; }
    }

    protected static string SaveFile
    {
        // Tests read this file as plain text and look for JSON fragments such as
        // "\"Name\":\"Rui\"" or "\"ActivePlayerIndex\":1", so they depend on how the save is
        // serialised.
        get { return Path.Combine(Main.main.SaveFolder, "save.sav"); }
    }
}

public class MainMenuTests : MenuTest
{
    static Dialog MenuDialog(string name)
    {
        // Only direct children of the menu are searched. An unknown name makes Find return null,
        // so GetComponent throws instead of returning null.
        return MainMenu.instance.transform.Find(name).GetComponent<Dialog>();
    }

    /// <summary>A click into the create-player dialog's name field, then the name typed.</summary>
    static void TypeName(string name)
    {
        // The field is activated first, so the text placed in Input.inputString goes into it
        // during the frame that follows.
        MenuDialog("formCreatePlayer").GetComponent<interfaceCreatePlayer>().edName.ActivateInputField();
        Input.inputString = name;
        FrameLoop.Frame();
    }

    [Fact]
    public void WithNoPlayerTheMenuAsksForOneAfterTwoSeconds()
    {
        Main main = FirstScene.BuildMain();
        FrameLoop.Frame();
        SceneManager.LoadScene("mainmenu");
        // 1.9 s is just short of the two seconds in the test's name: the dialog is already the top
        // modal but still at scale 0.
        FrameLoop.RunFor(1.9f);
        Dialog create = MenuDialog("formCreatePlayer");

        Assert.Same(create, Top);
        Assert.Equal(0, create.transform.localScale.x);
        // 0.7 s more, 2.6 s in all, lets it grow to full scale.
        FrameLoop.RunFor(0.7f);
        Assert.Equal(1, create.transform.localScale.x);
        // Opened with no player, the dialog hides its escape button. The test reached from the
        // picker expects it shown.
        Assert.False(create.EscapeButton.gameObject.activeSelf);
        Assert.Equal(string.Format(LocalizationManager.GetTranslation("hiplayer"), LocalizationManager.GetTranslation("player")), MainMenu.instance.edWelcome.text);
        // The Contains check pins the English text, so the assert before it cannot pass only
        // because both sides format the same translation.
        Assert.Contains("Player", MainMenu.instance.edWelcome.text);
        Assert.False(MainMenu.instance.btLevelEditor.activeSelf);
        Assert.Null(main.Player);
    }

    [Fact]
    public void PlaySavesAndShowsTheIntroOnceAndTheButtonsOpenTheirDialogs()
    {
        Main main = Menu("Ana");
        Assert.Equal(string.Format(LocalizationManager.GetTranslation("hiplayer"), "Ana"), MainMenu.instance.edWelcome.text);
        Assert.Contains("Ana", MainMenu.instance.edWelcome.text);
        Assert.Empty(Dialogs.Modals);

        // No dialog is closed between these clicks, and each assert looks only at the newest
        // modal.
        Click("btOptions");
        Assert.Same(main.formOptions, Top);
        Click("btQuit");
        Assert.Same(main.formQuitGame, Top);
        Click("btExtras");
        Assert.Same(main.formExtras, Top);
        Click("btChangePlayer");
        Assert.Same(MenuDialog("formPlayers"), Top);
        Assert.True(Top.gameObject.activeSelf);

        Click("btPlay");
        Assert.Equal("intro", LoadingScreen.LevelToLoad);
        Assert.Equal("intro", LoadingScreen.LastLevelLoaded);
        // In memory the flag is now false, but the file still holds true: the save on disk was
        // written before the flag was cleared.
        Assert.False(main.Player.SaveData.NeedShowIntro);
        Assert.Contains("\"NeedShowIntro\":true", File.ReadAllText(SaveFile));
        // Play leaves no modal open, though four dialogs were opened above.
        Assert.Empty(Dialogs.Modals);
    }

    [Fact]
    public void TheWelcomeGreetsThePlayerByNameInTheLanguageChosenInOptions()
    {
        Main main = Menu("Ana");
        Assert.Equal("Hi, Ana!", MainMenu.instance.edWelcome.text);

        Click("btOptions");
        Click(main.formOptions, "btLanguage");
        // Language toggle 1 switches the welcome from "Hi, Ana!" to "Hallo, Ana!" within one
        // frame, without the menu being reloaded.
        main.formOptions.GetComponent<interfaceOptions>().LanguageToggles[1].isOn = true;
        FrameLoop.Frame();
        Assert.Equal("Hallo, Ana!", MainMenu.instance.edWelcome.text);
    }

    [Fact]
    public void AnEditorNamedPlayerIsUnnamedTheEditorButtonShowsWithLevelEditorAndPlayGoesToTheMap()
    {
        Main main = FirstScene.BuildMain();
        // The editor flag is set before Main's first frame, so it is in place when Main starts up.
        main.Config.LevelEditor = true;
        FrameLoop.Frame();
        main.SaveData.playerList.Add(new Player("Player(Editor)"));
        main.SaveData.playerList[0].SaveData.NeedShowIntro = false;
        main.SaveData.ActivePlayerIndex = 0;
        SceneManager.LoadScene("mainmenu");
        // Three seconds is past the two-second point at which the create-player dialog appears
        // with no player, so the empty Dialogs.Modals below shows it was not raised.
        FrameLoop.RunFor(3);

        // The player added as "Player(Editor)" ends up with an empty name in its save data.
        Assert.Equal("", main.Player.SaveData.Name);
        Assert.Empty(Dialogs.Modals);
        Assert.True(MainMenu.instance.btLevelEditor.activeSelf);
        Click("btLevelEditor", 0);
        Assert.Equal("editor", LoadingScreen.LastLevelLoaded);
        // The editor button writes the save file before leaving; the file is checked right after
        // the click, with no wait.
        Assert.True(File.Exists(SaveFile));
        // With NeedShowIntro cleared above, Play loads "map" instead of "intro".
        Click("btPlay", 0);
        Assert.Equal("map", LoadingScreen.LastLevelLoaded);
    }

    [Fact]
    public void ANewPlayerIsAddedActiveAndSavedThenModeAndDifficultyAreAsked()
    {
        Main main = FirstScene.BuildMain();
        FrameLoop.Frame();
        SceneManager.LoadScene("mainmenu");
        // Three seconds lets the create-player dialog open and finish growing before a name is
        // typed into it.
        FrameLoop.RunFor(3);
        TypeName("Rui");
        Click("formCreatePlayer/btOk");

        Assert.Equal("Rui", main.Player.SaveData.Name);
        // A new player starts in gmChallenge with the intro still to show, and is written to disk
        // at once.
        Assert.Equal(GameMode.gmChallenge, main.Player.SaveData.GameMode);
        Assert.True(main.Player.SaveData.NeedShowIntro);
        Assert.Contains("\"Name\":\"Rui\"", File.ReadAllText(SaveFile));
        Assert.False(MenuDialog("formCreatePlayer").gameObject.activeSelf);
        Assert.Same(main.formGameMode, Top);
        // The mode dialog opens with toggle 1 ticked for the new player.
        Assert.True(main.formGameMode.GetComponent<formGameMode>().GameModes[1].isOn);

        Click(main.formGameMode, "btOk");
        Assert.Same(main.formDifficulty, Top);
        // After the mode's Ok, the difficulty dialog takes its place, so only one modal remains.
        Assert.Single(Dialogs.Modals);
    }

    [Fact]
    public void ABlankOrExistingNameOpensTheErrorAndAddsNoPlayer()
    {
        Main main = Menu("Ana");
        Click("btChangePlayer");
        Click("formPlayers/btNew");
        Dialog create = MenuDialog("formCreatePlayer");
        // Reached from the picker, the create dialog shows its escape button, unlike the first-run
        // case where it is hidden.
        Assert.True(create.EscapeButton.gameObject.activeSelf);

        // Ok with the field still empty raises the blank-name error.
        Click("formCreatePlayer/btOk");
        Dialog error = MenuDialog("formError");
        Assert.Same(error, Top);
        Assert.Equal(LocalizationManager.GetTranslation("playernameblank"), MainMenu.instance.formError.message.text);
        Click("formError/btOk");
        // Closing the error goes back to the create dialog, which stayed open underneath.
        Assert.Same(create, Top);

        TypeName("Ana");
        Click("formCreatePlayer/btOk");
        Assert.Same(error, Top);
        Assert.Equal(string.Format(LocalizationManager.GetTranslation("alreadyexists"), "Ana"), MainMenu.instance.formError.message.text);
        Assert.Contains("Ana", MainMenu.instance.formError.message.text);
        // Neither error adds a player. No save file exists at all, because nothing in this test
        // writes one.
        Assert.Single(main.SaveData.playerList);
        Assert.False(File.Exists(SaveFile));
    }

    [Fact]
    public void ThePickerShowsThePlayersOkMakesTheClickedOneActiveAndDeleteRemovesIt()
    {
        Main main = Menu("Ana", "Rui", "Eva");
        // The index is changed after Menu, so the picker opens with Rui ticked rather than Ana.
        main.SaveData.ActivePlayerIndex = 1;
        Click("btChangePlayer");
        var players = MainMenu.instance.formPlayers.GetComponent<MainMenu_Players>();

        Assert.Equal(new[] { "Ana", "Rui", "Eva" }, players.PlayersList.GetRange(0, 3).ConvertAll(p => p.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));
        // The list holds six toggles; only the active player's is on.
        Assert.Equal(new[] { false, true, false, false, false, false }, players.PlayersList.ConvertAll(p => p.isOn));
        // Toggle 3 is an empty slot and cannot be used.
        Assert.False(players.PlayersList[3].interactable);
        Assert.True(players.btNew.interactable);
        Assert.True(players.btDelete.interactable);

        // Ticking the empty slot and pressing Ok leaves Rui active: an empty slot is not taken as
        // a choice.
        players.PlayersList[3].isOn = true;
        Click("formPlayers/btOk");
        Assert.Equal("Rui", main.Player.SaveData.Name);

        Click("btChangePlayer");
        players.PlayersList[2].isOn = true;
        Click("formPlayers/btOk");
        Assert.Equal("Eva", main.Player.SaveData.Name);
        Assert.Empty(Dialogs.Modals);

        Click("btChangePlayer");
        players.PlayersList[0].isOn = true;
        // Delete acts on the ticked toggle, Ana at index 0, not on the active player Eva.
        Click("formPlayers/btDelete");
        Assert.Same(players.dialogDeletePlayer, Top);
        Assert.Equal(string.Format(LocalizationManager.GetTranslation("areyousuredeleteplayer"), "Ana"), players.deleteplayertext.text);
        Assert.Contains("Ana", players.deleteplayertext.text);
        Click("dialogDeletePlayer/btOk");
        Assert.Equal(new[] { "Rui", "Eva" }, main.SaveData.playerList.ConvertAll(p => p.SaveData.Name));
        // After Ana is removed the list is Rui, Eva, and Eva stays active at index 1. Toggle 1 is
        // on and the file holds "ActivePlayerIndex":1.
        Assert.Equal("Eva", main.Player.SaveData.Name);
        Assert.Equal(new[] { false, true, false }, players.PlayersList.GetRange(0, 3).ConvertAll(p => p.isOn));
        // The slot Eva held before the deletion is now empty and disabled.
        Assert.False(players.PlayersList[2].interactable);
        Assert.DoesNotContain("\"Ana\"", File.ReadAllText(SaveFile));
        Assert.Contains("\"ActivePlayerIndex\":1", File.ReadAllText(SaveFile));
        // The picker stays open after a deletion.
        Assert.Same(MainMenu.instance.formPlayers.GetComponent<Dialog>(), Top);
    }

    [Fact]
    public void NewStopsAtFivePlayersDeleteAtOneAndCancelKeepsThePlayer()
    {
        Main main = Menu("Ana", "Rui", "Eva", "Ivo", "Lia");
        Click("btChangePlayer");
        var players = MainMenu.instance.formPlayers.GetComponent<MainMenu_Players>();
        // Five players disable New.
        Assert.False(players.btNew.interactable);

        // Nothing is ticked by the test here, so Delete acts on the player the picker opened with,
        // Ana at index 0.
        Click("formPlayers/btDelete");
        // Cancel removes no one and returns to the picker.
        Click("dialogDeletePlayer/btCancel");
        Assert.Equal(5, main.SaveData.playerList.Count);
        Assert.Same(MainMenu.instance.formPlayers.GetComponent<Dialog>(), Top);
        Click("formPlayers/btDelete");
        Click("dialogDeletePlayer/btOk");
        // Once one of the five is deleted, New is enabled again.
        Assert.True(players.btNew.interactable);

        // Four players remain; removing three from index 1 leaves one. The list is changed behind
        // the picker, so UpdatePlayerList is called by hand, and with a single player Delete is
        // disabled.
        main.SaveData.playerList.RemoveRange(1, 3);
        players.UpdatePlayerList();
        Assert.False(players.btDelete.interactable);
    }

    [Fact]
    public void ModeAndDifficultyOkKeepTheTickedChoiceAndSave()
    {
        Main main = Menu("Ana");
        Click("btOptions");
        Click(main.formOptions, "btGameMode");
        // Mode toggle 2 gives gmTimed and is saved as "GameMode":2; difficulty toggle 1 gives
        // Expert and is saved as "Difficulty":1.
        main.formGameMode.GetComponent<formGameMode>().GameModes[2].isOn = true;
        Click(main.formGameMode, "btOk");
        main.formDifficulty.GetComponent<formDifficulty>().Difficulties[1].isOn = true;
        Click(main.formDifficulty, "btOk");

        Assert.Equal(GameMode.gmTimed, main.Player.SaveData.GameMode);
        Assert.Equal(Difficulty.Expert, main.Player.SaveData.Difficulty);
        Assert.Contains("\"GameMode\":2", File.ReadAllText(SaveFile));
        Assert.Contains("\"Difficulty\":1", File.ReadAllText(SaveFile));
        // After the difficulty's Ok, options is the top modal again, with its mode label showing
        // the translated "timed".
        Assert.Same(main.formOptions, Top);
        Assert.Equal(LocalizationManager.GetTranslation("timed"), main.formOptions.GetComponent<interfaceOptions>().labelGameMode.text);
    }

    [Fact]
    public void QuitClosesOnCancelAndOnOkEndsTheGameProcess()
    {
        Main main = Menu("Ana");
        Click("btQuit");
        Click(main.formQuitGame, "btCancel");
        // Cancel hides the quit dialog and leaves no modal open, so the game goes on in this
        // process.
        Assert.False(main.formQuitGame.gameObject.activeSelf);
        Assert.Empty(Dialogs.Modals);

        // The host, with "quit", presses the menu's Quit and then the dialog's Ok.
        var start = new ProcessStartInfo("dotnet", "Host.dll quit")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
        };
        // The child process gets the test's Home as its config folder.
        start.Environment["XDG_CONFIG_HOME"] = Home;
        using (Process game = Process.Start(start))
        {
            // All output is read before WaitForExit, so a full output pipe cannot leave the child
            // waiting on this process.
            string output = game.StandardOutput.ReadToEnd();
            game.WaitForExit();
            // The output must end with the line "Application ending after" a number of seconds and
            // a newline.
            Assert.Matches(@"Application ending after [\d.]+ seconds\n$", output);
            // The child must exit with a non-zero code.
            Assert.NotEqual(0, game.ExitCode);
        }
    }
}
