/*
 * Main's dialogs from the main menu: the options and what they write (volumes reaching MasterAudio,
 * the language and its flag), Cancel restoring each dialog's values, the options before a player
 * exists, extras and the tutorial's pages, the global keys of MainBase.Update, and Dialogs itself
 * (effects, black, modal stack, blocked UI). A changed mode or difficulty in the level's options reloads the level.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Menu with a name gives a menu whose Main.Player is used below. Menu with no argument leaves
/// Main.Player null, as the test without a player asserts.
/// </summary>
public class DialogTests : MenuTest
{
    /// <summary>
    /// Every key is held down for the same single frame before any is released, so a chord such as
    /// Ctrl+Alt+V is seen at once. The second that follows lets dialog animations end before the
    /// next assertion.
    /// </summary>
    static void Press(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
            Input.SetKey(key, true);
        FrameLoop.Frame();
        foreach (KeyCode key in keys)
            Input.SetKey(key, false);
        FrameLoop.RunFor(1);
    }

    [Fact]
    public void OptionsWriteAtOnceTheLanguageSetsI2AndTheFlagAndOkSavesHelpAndHint()
    {
        Main main = Menu("Ana");
        Click("btOptions");
        var options = main.formOptions.GetComponent<interfaceOptions>();
        Assert.True(options.cbFullScreen.isOn);
        Assert.Equal(0.7f, options.SFXVolume.value);

        // Every control is changed before a single frame, with no Ok pressed. After that frame the
        // screen, the cursor, the help flag and both MasterAudio volumes already hold the new
        // values, so these options apply as they change.
        options.cbFullScreen.isOn = false;
        options.cbCustomCursor.isOn = false;
        options.cbShowHelp.isOn = false;
        options.SFXVolume.value = 0.3f;
        options.MusicVolume.value = 0.2f;
        FrameLoop.Frame();
        Assert.False(Screen.fullScreen);
        Assert.Equal(1536, Screen.width);
        Assert.True(Cursor.visible);
        Assert.False(main.GameCursor.gameObject.activeSelf);
        Assert.False(main.Player.SaveData.ShowHelp);
        Assert.Equal(0.3f, MasterAudio.MasterVolumeLevel);
        Assert.Equal(0.2f, MasterAudio.PlaylistMasterVolume);

        // The flag starts as "Usa" with toggle 0 on. Turning toggle 3 on switches I2 to French,
        // stores it in SaveData.GameLanguage and changes the flag, all with no frame run. It also
        // turns toggle 0 off, so only one language toggle is on.
        Assert.Equal("Usa", options.btFlag.sprite.name);
        Click(main.formOptions, "btLanguage");
        Assert.True(options.LanguageToggles[0].isOn);
        options.LanguageToggles[3].isOn = true;
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        Assert.Equal("French", main.SaveData.GameLanguage);
        Assert.Equal("France", options.btFlag.sprite.name);
        Assert.False(options.LanguageToggles[0].isOn);
        Click(main.formOptions, "Language/btClose");
        Assert.False(options.LanguageGameObject.gameObject.activeSelf);

        // Unlike the other options, MatchHint reaches the player only on Ok. The save file is then
        // read back as text to check the JSON written, which includes the SFX volume of 0.3 set
        // earlier.
        options.cbMatchHint.isOn = false;
        Click(main.formOptions, "btOk");
        Assert.False(main.Player.SaveData.MatchHint);
        Assert.Empty(Dialogs.Modals);
        string saved = System.IO.File.ReadAllText(SaveFile);
        Assert.Contains("\"MatchHint\":false", saved);
        Assert.Contains("\"GameLanguage\":\"French\"", saved);
        Assert.Contains("\"SfxVolume\":0.3", saved);
    }

    [Theory]
    [InlineData("btOk")]
    [InlineData("btCancel")]
    public void OptionsOpenAndCloseBeforeThereIsAPlayer(string button)
    {
        // With no player, both Ok and Cancel must close the options without creating one, and full
        // screen stays set in the save data.
        Main main = Menu();
        Click("btOptions", 0.5f);
        Click(main.formOptions, button);
        Assert.Null(main.Player);
        Assert.False(main.formOptions.gameObject.activeSelf);
        Assert.True(main.SaveData.FullScreen);
    }

    [Fact]
    public void CancelRestoresWhatEachDialogHadWhenItOpened()
    {
        Main main = Menu("Ana");
        // Difficulty is set straight on the save data before the options open, so Cancel is
        // expected to bring back Expert rather than the default.
        main.Player.SaveData.Difficulty = Difficulty.Expert;
        Click("btOptions");
        var options = main.formOptions.GetComponent<interfaceOptions>();
        options.cbFullScreen.isOn = false;
        options.cbCustomCursor.isOn = false;
        options.cbShowHelp.isOn = false;
        options.cbMatchHint.isOn = false;
        options.SFXVolume.value = 0.1f;
        options.MusicVolume.value = 0.1f;
        // After Relaxed, cancelling the game mode dialog with toggle 2 picked leaves the mode at
        // gmRelaxed, the value it held when that dialog opened.
        options.Relaxed();

        Click(main.formOptions, "btGameMode");
        main.formGameMode.GetComponent<formGameMode>().GameModes[2].isOn = true;
        Click(main.formGameMode, "btCancel");
        Assert.Equal(GameMode.gmRelaxed, main.Player.SaveData.GameMode);
        Click(main.formOptions, "btGameMode");
        // Ok on the game mode dialog goes on to the difficulty dialog, which is used next without
        // any click opening it.
        Click(main.formGameMode, "btOk");
        main.formDifficulty.GetComponent<formDifficulty>().Difficulties[0].isOn = true;
        Click(main.formDifficulty, "btCancel");
        Assert.Equal(Difficulty.Expert, main.Player.SaveData.Difficulty);
        // Casual is written after the difficulty dialog has closed, yet the options' Cancel below
        // brings back Expert. Options thus restores the difficulty it saw when it opened, not the
        // latest value.
        main.Player.SaveData.Difficulty = Difficulty.Casual;

        // Cancel restores every value held when the options opened: full screen, the game cursor,
        // help, hint, both volumes at 0.7 and gmChallenge. It leaves no modal open.
        Click(main.formOptions, "btCancel");
        FrameLoop.Frame();
        Assert.True(main.SaveData.FullScreen);
        Assert.True(Screen.fullScreen);
        Assert.True(main.GameCursor.gameObject.activeSelf);
        Assert.False(Cursor.visible);
        Assert.True(main.Player.SaveData.ShowHelp);
        Assert.True(main.Player.SaveData.MatchHint);
        Assert.Equal(0.7f, MasterAudio.MasterVolumeLevel);
        Assert.Equal(0.7f, MasterAudio.PlaylistMasterVolume);
        Assert.Equal(GameMode.gmChallenge, main.Player.SaveData.GameMode);
        Assert.Equal(Difficulty.Expert, main.Player.SaveData.Difficulty);
        Assert.Empty(Dialogs.Modals);
    }

    [Fact]
    public void ExtrasOpenThePolicyTheTutorialAndTheCredits()
    {
        Main main = Menu("Ana");
        Click("btExtras");
        // The policy button is seen only through the log line that Application.OpenURL writes.
        Click(main.formExtras, "btPrivacy");
        Assert.Contains("Log: Application.OpenURL: http://www.studio.example/policy/", Log);

        // The tutorial opens above extras, is reparented to the main canvas and is stacked after
        // extras. OkBack on its menu page closes it, and extras is on top again.
        Click(main.formExtras, "btTutorial");
        Assert.Same(main.formTutorial, Top);
        Assert.Same(main.Canvas.transform, main.formTutorial.transform.parent);
        Assert.Equal(new[] { main.formExtras, main.formTutorial }, Dialogs.Modals);
        Click(main.formTutorial, "btOkBack");
        Assert.Same(main.formExtras, Top);

        // With no wait after the click, the credits are already queued, the save file is written
        // and no modal is left. After 1.5 s the loading scene is active and extras is hidden.
        Click(main.formExtras, "btCredits", 0);
        Assert.Equal("credits", LoadingScreen.LevelToLoad);
        Assert.True(System.IO.File.Exists(SaveFile));
        Assert.Empty(Dialogs.Modals);
        FrameLoop.RunFor(1.5f);
        Assert.Equal("loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(main.formExtras.gameObject.activeSelf);
    }

    [Fact]
    public void TutorialPagesGoForwardAndBackAndOkBackReturnsToTheMenuThenCloses()
    {
        Main main = Menu("Ana");
        // ShowTutorial opens straight on the menu page, where the Next button is hidden.
        main.ShowTutorial();
        FrameLoop.RunFor(1);
        var tutorial = main.formTutorial.GetComponent<formTutorial>();
        Assert.Same(tutorial.Menu, tutorial.ActiveHelp);
        Assert.False(tutorial.btNext.gameObject.activeSelf);

        // How to play is a single page, so OkBack from it goes back to the menu instead of closing
        // the tutorial.
        Click(tutorial, "Menu/btHowToPlay");
        Assert.True(tutorial.HowToPlay.gameObject.activeSelf);
        Assert.False(tutorial.Menu.gameObject.activeSelf);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Click(tutorial, "btOkBack");
        Assert.True(tutorial.Menu.gameObject.activeSelf);
        Assert.False(tutorial.HowToPlay.gameObject.activeSelf);

        // Obstacles and power-ups each have two pages. On the first page Prior is disabled. Next
        // hides the first page and shows the second, where Next is disabled. Prior goes back, and
        // OkBack returns to the menu. The four pages are collected in the order they were seen.
        var pages = new List<CanvasGroup>();
        foreach (string section in new[] { "Menu/btObstacles", "Menu/btPowerUps" })
        {
            Click(tutorial, section);
            pages.Add(tutorial.ActiveHelp);
            Assert.False(tutorial.btPrior.interactable);
            Click(tutorial, "btNext");
            pages.Add(tutorial.ActiveHelp);
            Assert.False(tutorial.btNext.interactable);
            Assert.False(pages[pages.Count - 2].gameObject.activeSelf);
            Click(tutorial, "btPrior");
            Assert.Same(pages[pages.Count - 2], tutorial.ActiveHelp);
            Click(tutorial, "btOkBack");
        }
        Assert.Equal(new[] { tutorial.Obstacles1, tutorial.Obstacles2, tutorial.Powerups1, tutorial.Powerups2 }, pages);
        Click(tutorial, "Menu/btBonus");
        Assert.True(tutorial.BonusPowerUp.gameObject.activeSelf);
        Click(tutorial, "btOkBack");

        // OkBack on the menu page closes the tutorial, empties the modal stack and leaves no tween
        // running on its arrow.
        Click(tutorial, "btOkBack");
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.Empty(Dialogs.Modals);
        Assert.False(DG.Tweening.DOTween.IsTweening(tutorial.Arrow.transform));
    }

    [Fact]
    public void EscapeAndReturnPressTheTopDialogsButtonsAndCtrlAltVShowsTheBuild()
    {
        Main main = Menu("Ana");
        // Both flags are static, so they are cleared first. Otherwise a value left from earlier
        // would pass the checks below.
        ReturnEscapeEvent.EscapePressed = ReturnEscapeEvent.OkPressed = false;
        Click("btChangePlayer");
        Click("formPlayers/btDelete");
        // The first Escape closes the delete dialog, leaving players on top with still one player
        // and EscapePressed unset. The second Escape sets EscapePressed but leaves players open.
        // Return then closes it.
        Press(KeyCode.Escape);
        Dialog players = MainMenu.instance.formPlayers.GetComponent<Dialog>();
        Assert.Same(players, Top);
        Assert.Single(main.SaveData.playerList);
        Assert.False(ReturnEscapeEvent.EscapePressed);
        Press(KeyCode.Escape);
        Assert.True(ReturnEscapeEvent.EscapePressed);
        Assert.Same(players, Top);
        Press(KeyCode.Return);
        Assert.Empty(Dialogs.Modals);

        Click("btQuit");
        // Escape closes the quit dialog, and Return afterwards sets OkPressed.
        Press(KeyCode.Escape);
        Assert.False(main.formQuitGame.gameObject.activeSelf);
        Press(KeyCode.Return);
        Assert.True(ReturnEscapeEvent.OkPressed);

        Assert.False(main.BuildVersion.transform.parent.gameObject.activeSelf);
        // Ctrl+Alt+V shows the build panel, whose FPS text ends in "fps)". Ctrl+Alt+B turns
        // ShowBuildVersion off.
        Press(KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.V);
        Assert.True(main.BuildVersion.transform.parent.gameObject.activeSelf);
        Assert.EndsWith("fps)", main.BuildFPS.text);
        Press(KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.B);
        Assert.False(main.ShowBuildVersion);
    }

    [Fact]
    public void F5AndF4ChangeTheTimeScaleOnlyWithCheatMode()
    {
        Main main = Menu("Ana");
        // Without cheat mode F5 and F4 leave the time scale at 1. With it, F5 sets 5, and each F4
        // steps down: from 5 to 1, then from 1 to 0.1.
        Press(KeyCode.F5);
        Assert.Equal(1, Time.timeScale);
        Press(KeyCode.F4);
        Assert.Equal(1, Time.timeScale);

        main.Config.CheatMode = true;
        Press(KeyCode.F5);
        Assert.Equal(5, Time.timeScale);
        Press(KeyCode.F4);
        Assert.Equal(1, Time.timeScale);
        Press(KeyCode.F4);
        Assert.Equal(0.1f, Time.timeScale);
    }

    [Fact]
    public void TheThreeEffectsShowAndCloseWithTheBlackBehindAndTheUiBlocked()
    {
        Main main = Menu("Ana");
        // A test form under the main canvas, with a CanvasGroup added so the CanvasGroup effect
        // has something to fade.
        Dialog dialog = Scenes.Behind(Scenes.Form("formTest", main.Canvas.transform));
        CanvasGroup group = dialog.gameObject.AddComponent<CanvasGroup>();
        var calls = new List<string>();

        // With Fade and 0.5, after one frame the UI is blocked, the scale is 0 and the black is
        // clear. By 1.05 s the scale is 1, "shown" has been called once and the UI is free. The
        // black reaches 0.7 alpha 0.2 s later.
        Dialogs.ShowDialog(dialog, 0.5f, ShowDialogEffect.Fade, () => calls.Add("shown"), () => calls.Add("closed"));
        FrameLoop.Frame();
        Assert.True(main.IsUiBlocked);
        Assert.True(main.BlockUI.gameObject.activeSelf);
        Assert.Equal(0, dialog.transform.localScale.x);
        Assert.Equal(0, dialog.Black.color.a);
        FrameLoop.RunFor(1.05f);
        Assert.Equal(1, dialog.transform.localScale.x);
        Assert.Equal(new[] { "shown" }, calls);
        Assert.False(main.IsUiBlocked);
        FrameLoop.RunFor(0.2f);
        Assert.Equal(0.7f, dialog.Black.color.a, 3);

        // Closing blocks the UI again. Within 0.8 s the dialog is inactive, the black is clear and
        // "closed" follows "shown".
        Dialogs.CloseDialog(dialog);
        Assert.True(main.IsUiBlocked);
        FrameLoop.RunFor(0.8f);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(0, dialog.Black.color.a);
        Assert.Equal(new[] { "shown", "closed" }, calls);

        // The CanvasGroup effect sets alpha to 0 at once, before any frame, and reaches 1 within
        // 0.6 s. Closing brings alpha back to 0 and deactivates the dialog.
        Dialogs.ShowDialog(dialog, 0, ShowDialogEffect.CanvasGroup);
        Assert.Equal(0, group.alpha);
        FrameLoop.RunFor(0.6f);
        Assert.Equal(1, group.alpha);
        Dialogs.CloseDialog(dialog);
        FrameLoop.RunFor(0.8f);
        Assert.Equal(0, group.alpha);
        Assert.False(dialog.gameObject.activeSelf);

        // A canvas dialog stands centred, at half the screen's height.
        dialog.transform.Translate(0, Screen.height / 2, 0);
        float y = dialog.transform.position.y;
        // Move places the dialog 1200 units below its position at once, then brings it back within
        // 0.6 s. After closing, its position is back at y again.
        Dialogs.ShowDialog(dialog, 0, ShowDialogEffect.Move);
        Assert.Equal(y - 1200, dialog.transform.position.y);
        FrameLoop.RunFor(0.6f);
        Assert.Equal(y, dialog.transform.position.y, 3);
        Dialogs.CloseDialog(dialog);
        FrameLoop.RunFor(0.8f);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(y, dialog.transform.position.y, 3);
    }

    [Fact]
    public void DialogsStackAsModalsAndClosingOneFocusesTheOneBelow()
    {
        Main main = Menu("Ana");
        Click("btChangePlayer");
        Dialog players = MainMenu.instance.formPlayers.GetComponent<Dialog>();
        // Each dialog that opens selects its own Ok button, and the delete dialog stacks above
        // players.
        Assert.Same(players.OkButton.gameObject, EventSystem.current.currentSelectedGameObject);
        Click("formPlayers/btDelete");
        Dialog delete = Top;
        Assert.Equal(new[] { players, delete }, Dialogs.Modals);
        Assert.Same(delete.OkButton.gameObject, EventSystem.current.currentSelectedGameObject);

        // Showing a dialog already on the stack adds no second entry.
        Dialogs.ShowDialog(delete);
        Assert.Equal(new[] { players, delete }, Dialogs.Modals);
        // Cancel pops the delete dialog, and the selection returns to the players dialog's Ok
        // button.
        Click("dialogDeletePlayer/btCancel");
        Assert.Equal(new[] { players }, Dialogs.Modals);
        Assert.Same(players.OkButton.gameObject, EventSystem.current.currentSelectedGameObject);
    }
}

public class OptionsInTheLevelTests : LevelTest
{
    /// <summary>
    /// Same as GameTest.Click, followed by a wait of one second by default, so each dialog's
    /// transition ends before the next step.
    /// </summary>
    static void Click(Dialog dialog, string button, float wait = 1)
    {
        GameTest.Click(dialog, button);
        FrameLoop.RunFor(wait);
    }

    [Theory]
    [InlineData(GameMode.gmChallenge, Difficulty.Expert)]
    [InlineData(GameMode.gmRelaxed, Difficulty.Casual)]
    public void AChangedModeOrDifficultyReloadsTheLevelOnOk(GameMode mode, Difficulty difficulty)
    {
        Load();
        Main main = Main.main;
        Dialogs.ShowDialog(main.formOptions);
        FrameLoop.RunFor(1);
        Click(main.formOptions, "btGameMode");
        // The toggle picked is indexed by the enum's value, so GameModes and Difficulties must
        // follow the order of GameMode and Difficulty.
        main.formGameMode.GetComponent<formGameMode>().GameModes[(int)mode].isOn = true;
        Click(main.formGameMode, "btOk");
        main.formDifficulty.GetComponent<formDifficulty>().Difficulties[(int)difficulty].isOn = true;
        Click(main.formDifficulty, "btOk");
        // Ok is followed by only 0.9 s, when BlockedUITickCount is still below 1. After 0.2 s more
        // it is above 1 and the level is queued again.
        Click(main.formOptions, "btOk", 0.9f);
        Assert.True(main.BlockedUITickCount < 1);
        FrameLoop.RunFor(0.2f);
        Assert.True(main.BlockedUITickCount > 1);
        Assert.Equal("level", LoadingScreen.LevelToLoad);
        // After 1.1 s more the loading scene is active, and the player's save data holds the mode
        // and difficulty chosen.
        FrameLoop.RunFor(1.1f);

        Assert.Equal("loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(mode, main.Player.SaveData.GameMode);
        Assert.Equal(difficulty, main.Player.SaveData.Difficulty);
        AssertClean();
    }
}
