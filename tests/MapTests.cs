/*
 * The map through the game's own classes as the host builds it: the level buttons (stars, lock,
 * selection, a second click plays), the map's own buttons and its scroll, the demo limit, the
 * story conversations shown once and saved, the chapter goals after them and on completion, and
 * the finale's conversation on to the ending and the credits.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public static class MapTools
{
    /// <summary>
    /// Starts Main alone with one player on the given levels (help steps off), lets setup change
    /// the player's save, and loads "map" as the game does at the end of its loading screen; Map
    /// and its buttons start in the frame of the load.
    /// </summary>
    public static Map OpenMap(int unlocked, int level, Action<PlayerSaveData> setup = null)
    {
        GameTest.StartWithPlayer(player =>
        {
            // The level values are set before setup runs, so setup can change them again.
            player.UnlockedLevel = unlocked;
            player.Level = level;
            player.ShowHelp = false;
            setup?.Invoke(player);
        });
        SceneManager.LoadScene("map");
        FrameLoop.Frame();
        return Map.instance;
    }

    /// <summary>
    /// Each access goes through Main.main, so it follows whichever player Main holds at that
    /// moment.
    /// </summary>
    public static PlayerSaveData Player => Main.main.Player.SaveData;

    public static MapLevel Button(this Map map, int level)
    {
        // Buttons are found by the name "MapLevel" plus the number under Content; a level with no
        // button makes Find return null and the call throw.
        return map.Content.Find("MapLevel" + level).GetComponent<MapLevel>();
    }
}

public class MapTests : GameTest
{
    /// <summary>
    /// Keys of chapters 1 to 11 as GoalsCompleted stores them; chapter 1 is recorded as "11", as
    /// the completion test shows.
    /// </summary>
    static readonly string[] Chapters = { "11", "21", "31", "41", "51", "61", "71", "81", "91", "101", "111" };

    [Fact]
    public void LevelButtonsShowStarsAndLockAndASecondClickOnTheSelectedLevelPlaysIt()
    {
        Map map = MapTools.OpenMap(5, 5, p =>
        {
            // A saved offset of 1000 is where the map's content starts on load.
            p.MapOffSet = 1000;
            p.LevelInfo(2).Completed = true;
            p.LevelInfo(2).Stars = 3;
            p.LevelInfo(3).Completed = true;
            p.LevelInfo(3).Stars = 2;
            p.LevelInfo(4).Completed = true;
            p.LevelInfo(4).Stars = 1;
        });
        Assert.Equal(1000, map.Content.anchoredPosition.y);
        // One character per star: "*" when shown and "." when hidden, so three stars read "***".
        Func<int, string> stars = l => string.Concat(new[] { map.Button(l).Star1, map.Button(l).Star2, map.Button(l).Star3 }.Select(s => s.activeSelf ? "*" : "."));
        Assert.Equal(new[] { "***", "**.", "*..", "..." }, new[] { 2, 3, 4, 5 }.Select(stars));
        Assert.Equal(1f, map.Button(5).GetComponent<CanvasGroup>().alpha);
        // Level 6 lies past the unlocked level 5 and is dimmed to 0.4.
        Assert.Equal(0.4f, map.Button(6).GetComponent<CanvasGroup>().alpha);
        // Of all 120 buttons, only the current level 5 glows.
        Assert.Equal(new[] { 5 }, Enumerable.Range(1, 120).Where(l => map.Button(l).GlowImage.gameObject.activeSelf));

        // 1.5 s with no dialog, then a two-second scroll to the selected button (y 100).
        FrameLoop.RunFor(1.4f);
        Assert.Equal(1000, map.Content.anchoredPosition.y);
        FrameLoop.RunFor(2.2f);
        // 2445 - 100 - 50 = 2295, and the player's saved offset follows the content to the same
        // value.
        Assert.Equal(2445 - 100 - 50, map.Content.anchoredPosition.y, 3);
        Assert.Equal(2295, MapTools.Player.MapOffSet, 3);

        // A locked level only gives a press shrink; the selected level stays 5.
        Click(map.Button(6));
        FrameLoop.RunFor(0.05f);
        Assert.True(map.Button(6).transform.localScale.x < 1);
        Assert.Equal(5, MapTools.Player.Level);

        // A first click on another unlocked level selects it and moves the glow, without loading.
        Click(map.Button(2));
        Assert.Equal(2, MapTools.Player.Level);
        Assert.True(map.Button(2).GlowImage.gameObject.activeSelf);
        Assert.False(map.Button(5).GlowImage.gameObject.activeSelf);
        Assert.False(LoadingScreen.LoadingNow);

        Click(map.Button(2));
        Assert.True(LoadingScreen.LoadingNow);
        // The second click saves level 2 before the scene change starts.
        Assert.Equal(2, Saved().Level);
        RunUntil("level");
        Assert.Equal("level", SceneManager.GetActiveScene().name);
        Assert.Equal(2, LevelScene.Current.Board.Info.Level);
    }

    [Fact]
    public void TheMapsButtonsOpenWhatTheyNameAndTheOffsetFollowsTheScroll()
    {
        Map map = MapTools.OpenMap(5, 5);
        // After four seconds the first scroll is over and the offset stands at 2295.
        FrameLoop.RunFor(4f);
        var scroll = new PointerEventData(null) { scrollDelta = new Vector2(0, -300) };
        map.ScrollView.GetComponent<ScrollRect>().OnScroll(scroll);
        FrameLoop.Frame();
        // A scroll delta of -300 raises the offset by 300, from 2295 to 2595.
        Assert.Equal(2295 + 300, MapTools.Player.MapOffSet, 3);

        Click(map, "btMenu");
        Assert.Equal(new[] { map.formMenu }, Dialogs.Modals);
        Click(map.formMenu, "btOptions");
        Assert.Equal(Main.main.formOptions, Dialogs.Modals.Last());
        Assert.True(Main.main.formOptions.gameObject.activeSelf);
        Utils.CloseModals();
        // CloseModals and then a second let the dialogs finish closing before the next click.
        FrameLoop.RunFor(1f);

        Click(map, "btOptions");
        Assert.Equal(new[] { Main.main.formOptions }, Dialogs.Modals);
        Utils.CloseModals();
        Click(map, "btMenu");
        Click(map.formMenu, "btQuitGame");
        // The quit dialog opens over the map menu, so both are modal at once.
        Assert.Equal(new[] { map.formMenu, Main.main.formQuitGame }, Dialogs.Modals);
        Utils.CloseModals();
        FrameLoop.RunFor(1f);

        // The goals button is hidden at this point and is turned on by the test to reach the
        // goals.
        map.btQuests.gameObject.SetActive(true);
        Click(map.btQuests);
        Assert.True(map.formGoals.gameObject.activeSelf);
        Assert.Equal("chap_1", map.formGoals.labelChapter.text);
        Utils.CloseModals();

        Click(map.formMenu, "btMainMenu");
        // Going to the main menu saves the current level before leaving.
        Assert.Equal(5, Saved().Level);
        RunUntil("mainmenu");
        Assert.NotNull(MainMenu.instance);
    }

    [Fact]
    public void PastLevelFifteenTheDemoShowsItsHelpInsteadOfPlayingAndClosingItOpensTheWebPage()
    {
        // Chapter 1 is marked done so its completion does not open first, as it does in the test
        // with no goals recorded.
        Map map = MapTools.OpenMap(16, 16, p => p.GoalsCompleted.Add("11"));
        Assert.True(Main.main.Config.Demo);

        // Once the map's UI block is over, the map raises it by itself.
        FrameLoop.RunFor(2.2f);
        Assert.True(map.formHelpMap.gameObject.activeSelf);
        Assert.Equal("demo", map.formHelpMap.labelHelp.text);
        Assert.False(map.btPlay.gameObject.activeSelf);

        Click(map.formHelpMap, "btClose");
        FrameLoop.RunFor(1f);
        // Closing the demo help writes an OpenURL line with an http address to the log.
        Assert.Contains(Log, l => l.Contains("OpenURL: http"));
        Assert.Empty(Dialogs.Modals);

        // A second click on the selected level plays it, but the limit comes first.
        Click(map.Button(16));
        Assert.True(map.formHelpMap.gameObject.activeSelf);
        FrameLoop.RunFor(2f);
        // After two seconds nothing is loading and the map is still the active scene.
        Assert.False(LoadingScreen.LoadingNow);
        Assert.Equal("map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AConversationStepsThroughItsLinesFliesItsAmuletAndIsSavedSoItShowsOnce()
    {
        // With chapter 1 marked done, level 11 opens its conversation rather than the goals.
        Map map = MapTools.OpenMap(11, 11, p => p.GoalsCompleted.Add("11"));
        MapDialogs talk = map.MapDialogs;
        FrameLoop.RunFor(0.6f);
        Assert.True(talk.gameObject.activeSelf);
        Assert.Equal("dialog20", talk.RightDialog.labelText.text);

        // The first line carries talisman_01: it flies before the next line shows by itself.
        Click(talk.Background, "btNext");
        Assert.True(talk.Amulet.transform.parent.gameObject.activeSelf);
        Assert.Equal("talisman_01", talk.Amulet.sprite.name);
        // A click while it flies waits for it: no line is skipped.
        FrameLoop.RunFor(1f);
        Click(talk.Background, "btNext");
        FrameLoop.RunFor(3.2f);
        Assert.False(talk.Amulet.transform.parent.gameObject.activeSelf);
        Assert.Equal("dialog21", talk.RightDialog.labelText.text);
        // One line is left to show, tagged dialog22.
        Assert.Equal("dialog22", Assert.Single(talk.MapDialogsList).Tag);

        Click(talk.Background, "btNext");
        FrameLoop.Frame();
        // That line belongs to the left character.
        Assert.Equal("dialog22", talk.LeftDialog.labelText.text);
        Click(talk.Background, "btNext");
        // The conversation is saved under dialog11 on the click past its last line, before the two
        // seconds it takes to close.
        Assert.Equal(new[] { "dialog11" }, Saved().PlayerDialog.Dialogs);
        FrameLoop.RunFor(2f);
        Assert.False(talk.gameObject.activeSelf);
        Assert.Empty(Dialogs.Modals);

        SceneManager.LoadScene("map");
        FrameLoop.RunFor(1f);
        // Loaded again, the map does not show a conversation whose key is saved.
        Assert.False(Map.instance.MapDialogs.gameObject.activeSelf);
        Assert.Equal(new[] { "dialog11" }, MapTools.Player.PlayerDialog.Dialogs);
    }

    [Fact]
    public void ACharacterHiddenFadesInAgainWhenItSpeaksNext()
    {
        Map map = MapTools.OpenMap(12, 12, p => p.GoalsCompleted.Add("11"));
        MapDialogs talk = map.MapDialogs;
        FrameLoop.RunFor(1.6f);
        // Hide is called on the left character, and after 1.1 s it is fully inactive.
        talk.LeftDialog.Hide();
        FrameLoop.RunFor(1.1f);
        Assert.False(talk.LeftDialog.gameObject.activeSelf);

        Click(talk.Background, "btNext");
        FrameLoop.RunFor(1.1f);
        Assert.Equal("dialog24", talk.LeftDialog.labelText.text);
        // Its next line brings it back with its alpha at 1.
        Assert.Equal(1, talk.LeftDialog.CanvasGroup.alpha, 3);
    }

    [Fact]
    public void TheChapterConversationOpensTheGoalsWithTheChaptersShareOfRunesFound()
    {
        // Chapter 2 runs from 23 runes to 59: 41 found is half of it.
        Map map = MapTools.OpenMap(12, 12, p => { p.GoalsCompleted.Add("11"); p.RunesFound = 41; });
        FrameLoop.RunFor(0.6f);
        Assert.Equal("dialog12", map.MapDialogs.DialogTag);
        // The goals button stays hidden until the goals have been shown.
        Assert.False(map.btQuests.gameObject.activeSelf);

        // Skip jumps to the end of the conversation; 1.2 s later the goals are open.
        Click(map.MapDialogs, "btSkipDialog");
        FrameLoop.RunFor(1.2f);
        formGoals goals = map.formGoals;
        Assert.True(goals.gameObject.activeSelf);
        Assert.Equal("chap_2", goals.labelChapter.text);
        // (41 - 23) / (59 - 23) = 18 / 36, which is the 50% label and the 0.5 fill.
        Assert.Equal("50%", goals.labelPercentage.text);
        Assert.Equal(0.5f, goals.RuneImage.fillAmount, 3);
        Assert.True(map.btQuests.gameObject.activeSelf);
        PlayerSaveData saved = Saved();
        // The file records that the goals are ready to show, together with the conversation key.
        Assert.True(saved.ReadyToShowGoals);
        Assert.Equal(new[] { "dialog12" }, saved.PlayerDialog.Dialogs);
    }

    [Fact]
    public void AChapterCompletedIsRecordedOnceAndItsTalismanConversationFollows()
    {
        // With no chapter recorded, level 11 opens chapter 1's goals in the first frame, and "11"
        // is already recorded by then.
        Map map = MapTools.OpenMap(11, 11);
        FrameLoop.Frame();
        formGoals goals = map.formGoals;
        Assert.True(goals.gameObject.activeSelf);
        Assert.Equal("chap_1", goals.labelChapter.text);
        Assert.Equal(new[] { "11" }, MapTools.Player.GoalsCompleted);
        Assert.False(map.MapDialogs.gameObject.activeSelf);

        // The goals close by themselves; ten seconds is the limit allowed for that.
        Wait(() => !goals.gameObject.activeSelf, 10f);
        Assert.Equal("chap_1_completed", goals.labelRestored.text);
        Assert.False(goals.gameObject.activeSelf);
        // Only once the goals are gone does the talisman conversation dialog11 start.
        Assert.True(map.MapDialogs.gameObject.activeSelf);
        Assert.Equal("dialog11", map.MapDialogs.DialogTag);
        Assert.Equal(new[] { "11" }, Saved().GoalsCompleted);

        SceneManager.LoadScene("map");
        FrameLoop.RunFor(1f);
        // Loaded again, the map does not reopen the goals for a chapter already recorded.
        Assert.False(Map.instance.formGoals.gameObject.activeSelf);
        Assert.Equal(new[] { "11" }, MapTools.Player.GoalsCompleted);
    }

    [Fact]
    public void AfterAChapterCompletedTheNextChaptersGoalsShowTheirTitle()
    {
        // Chapter 1 completes, then level 12's conversation opens the goals on the same visit.
        Map map = MapTools.OpenMap(12, 12);
        formGoals goals = map.formGoals;
        FrameLoop.Frame();
        Wait(() => !goals.gameObject.activeSelf, 10f);
        Assert.Equal("dialog12", map.MapDialogs.DialogTag);

        Click(map.MapDialogs, "btSkipDialog");
        FrameLoop.RunFor(1.2f);
        Assert.True(goals.gameObject.activeSelf);
        Assert.Equal("chap_2", goals.labelChapter.text);
        // Chapter 2's title is shown fully opaque.
        Assert.Equal(1, goals.ChapterCanvasGroup.alpha);
    }

    [Fact]
    public void TheFinalesConversationLeadsToTheEndingAndItsCloseToTheCredits()
    {
        // Level 120 is selected, level 121 is unlocked and all eleven chapters are recorded, so
        // chapter 12 is what completes.
        Map map = MapTools.OpenMap(121, 120, p => p.GoalsCompleted.AddRange(Chapters));
        MapDialogs talk = map.MapDialogs;
        // Chapter 12's completion comes first.
        Wait(() => !map.formGoals.gameObject.activeSelf, 10f);

        // The talismans gather (about 21 s) before the first line, locked against clicks.
        FrameLoop.RunFor(10f);
        // Ten seconds in, the conversation still cannot be skipped.
        Assert.True(talk.GameEndingCannotSkip);
        // The lock must lift within 15 s more, with the first line shown and every talisman at
        // full scale.
        Wait(() => !talk.GameEndingCannotSkip, 15f);
        Assert.Equal("dialog173", talk.RightDialog.labelText.text);
        Assert.All(talk.TalismanList, t => Assert.Equal(1f, t.transform.localScale.x, 3));
        // The ending flag is still off while the conversation runs.
        Assert.False(MapTools.Player.Ending);

        // Five clicks, half a second apart, move from dialog173 to dialog178.
        for (int line = 174; line <= 178; line++)
        {
            FrameLoop.RunFor(0.5f);
            Click(talk.Background, "btNext");
        }
        Assert.Equal("dialog178", talk.RightDialog.labelText.text);
        // One more click, past the last line.
        Click(talk.Background, "btNext");

        // Every character passes by in turn, then the conversation is recorded and the ending shows.
        Wait(() => map.formEnding.gameObject.activeSelf, 30f);
        Assert.Contains("dialog121", Saved().PlayerDialog.Dialogs);
        Assert.True(MapTools.Player.Ending);
        BoxDialogEnding box = map.formEnding.GetComponentInChildren<BoxDialogEnding>();
        FrameLoop.RunFor(1f);
        // A second after it opens, the ending text is partly typed: at least one character shown,
        // and at least one not yet.
        Assert.InRange(box.label.maxVisibleCharacters, 1, box.label.text.Length - 1);
        FrameLoop.RunFor(1.5f);
        // By 2.5 s in all, every character is visible.
        Assert.Equal(box.label.text.Length, box.label.maxVisibleCharacters);

        Click(map.formEnding, "btClose");
        // Closing the ending leads to the credits scene.
        RunUntil("credits");
        Assert.Equal("credits", SceneManager.GetActiveScene().name);
    }
}
