/*
 * The level's HUD through the game's own classes: buying ten moves or thirty seconds with coins on
 * the limit dialogs, short of coins the warning, and the way back to the map; the level menu and
 * the HUD buttons opening Main's dialogs; restarting the level and leaving it for the map or the
 * main menu through the loading scene. The scene is built by LevelScene and LevelHud.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the level HUD's purchase and navigation paths by changing the board's Statistics directly
/// (Movements, TimePlaying) so that the game's own limit checks open the dialogs, then clicking the
/// dialogs' buttons by name and advancing frames with FrameLoop. TimeOver gives both time-limit
/// tests the same start: level 1, Casual and Timed, with the time-over dialog already open and
/// settled. The dialogs cost 500 coins; a bought move purchase raises MovementsLimit by ten and a
/// bought time purchase raises TimeLimit by thirty seconds. Every test ends with AssertClean, so
/// any warning or error logged along the way fails it.
/// </summary>
public class LevelHudTests : LevelTest
{
    /// <summary>
    /// Level 1, Casual and Timed, with these coins and the clock set to timePlaying after a move,
    /// then run until the time-over dialog has opened.
    /// </summary>
    static LevelScene TimeOver(int coins, float timePlaying)
    {
        LevelScene scene = Load(1, Difficulty.Casual, GameMode.gmTimed);
        scene.WaitForPlay();
        // The board settled, so the time runs out at once and the dialog opens on time.
        FrameLoop.RunFor(2f);
        scene.Player().Coin = coins;
        // One move is recorded before the clock is moved; level 1's time limit is 120 s, so 119.5
        // ends half a second early and 122 starts two seconds late.
        scene.Board.Statistics.Movements = 1;
        scene.Board.Statistics.TimePlaying = timePlaying;
        Wait(() => scene.Interface.formTimeOver.gameObject.activeSelf, 3f);
        // The 0.6 s lets the dialog finish opening before its buttons are clicked, the same wait
        // the other tests use.
        FrameLoop.RunFor(0.6f);
        return scene;
    }
    [Fact]
    public void OutOfMovesBuyingWithCoinsSpends500ResumesAndAddsTenMoves()
    {
        LevelScene scene = Load(1);
        scene.WaitForPlay();
        // 620 coins less the 500 cost leaves the 120 checked after the purchase.
        scene.Player().Coin = 620;
        // Level 1 allows 20 moves, so setting 20 used moves is what opens the no-moves dialog.
        scene.Board.Statistics.Movements = 20;
        Dialog dialog = scene.Interface.formNoMovesLeft;
        Wait(() => dialog.gameObject.activeSelf, 3f);
        FrameLoop.RunFor(0.6f);

        Click(dialog, "btBuy");
        Assert.Equal(120, scene.Player().Coin);
        Assert.DoesNotContain(dialog, Dialogs.Modals);
        Assert.True(scene.Board.Statistics.BoughtExtraMoves);
        // The purchase spawns exactly one CoinUse label, which shows the cost and floats upward
        // over the next 0.4 s.
        CoinUse spent = Assert.Single(UnityEngine.Object.FindObjectsOfType<CoinUse>());
        Assert.Equal("-500", spent.label.text);
        float y = spent.transform.position.y;
        FrameLoop.RunFor(0.4f);
        Assert.True(spent.transform.position.y > y);
        // Play is still held while the dialog closes; it resumes within the next 1.5 s with the
        // limit at 20 + 10 = 30.
        Assert.False(scene.Interface.Playing);

        FrameLoop.RunFor(1.5f);
        Assert.True(scene.Interface.Playing);
        Assert.Equal(30, scene.Board.Info.MovementsLimit);
        Assert.False(dialog.gameObject.activeSelf);
        // The floating label has gone back to the pool by then.
        Assert.False(scene.Pool.IsSpawned(spent.transform));
        FrameLoop.RunFor(2f);
        Assert.Empty(Dialogs.Modals);
        AssertClean();
    }

    [Fact]
    public void OutOfTimeShortOfCoinsWarnsAndStays_WithCoinsAdds30Seconds_TheOtherButtonGoesToTheMap()
    {
        // 499 coins is one short of the 500 cost, so the purchase must be refused.
        LevelScene scene = TimeOver(499, 119.5f);
        Dialog dialog = scene.Interface.formTimeOver;
        var form = dialog.GetComponent<formOutOfTime>();

        Click(dialog, "btBuy");
        Assert.Equal(499, scene.Player().Coin);
        Assert.True(form.NeedMoreCoins.gameObject.activeSelf);
        Assert.False(form.btBuy.GetComponent<Button>().interactable);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CoinUse>());
        // The warning and the disabled button last less than 2 s; the dialog stays as the only
        // modal, and the limit stays at 120.
        FrameLoop.RunFor(2f);
        Assert.False(form.NeedMoreCoins.gameObject.activeSelf);
        Assert.True(form.btBuy.GetComponent<Button>().interactable);
        Assert.Equal(new[] { dialog }, Dialogs.Modals);
        Assert.Equal(120, scene.Board.Info.TimeLimit);
        Assert.False(scene.Interface.Playing);

        // Exactly 500 coins is enough and leaves 0, and the limit becomes 120 + 30 = 150.
        scene.Player().Coin = 500;
        Click(dialog, "btBuy");
        Assert.Equal(0, scene.Player().Coin);
        Assert.True(scene.Board.Statistics.BoughtExtraTime);
        FrameLoop.RunFor(1.5f);
        Assert.Equal(150, scene.Board.Info.TimeLimit);
        Assert.True(scene.Interface.Playing);

        // Time runs out again: the dialog's other button leaves for the map.
        scene.Board.Statistics.TimePlaying = 149.5f;
        Wait(() => dialog.gameObject.activeSelf, 3f);
        Click(dialog, "btMap");
        Assert.Empty(Dialogs.Modals);
        FrameLoop.RunFor(1.2f);
        Assert.Equal("loading", SceneManager.GetActiveScene().name);
        // Leaving goes through the loading scene with the map queued as the next scene.
        Assert.Equal("map", LoadingScreen.LevelToLoad);
        AssertClean();
    }

    [Fact]
    public void OutOfTimeBoughtOffAfterALateMovePlaysOnForTheThirtySeconds()
    {
        // A late move's cascade leaves the clock two seconds past the limit when the dialog opens.
        LevelScene scene = TimeOver(500, 122f);
        Dialog dialog = scene.Interface.formTimeOver;

        Click(dialog, "btBuy");
        FrameLoop.RunFor(2f);
        Assert.Equal(150, scene.Board.Info.TimeLimit);
        Assert.Empty(Dialogs.Modals);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.True(scene.Interface.Playing);
        float time = scene.Board.Statistics.TimePlaying;
        FrameLoop.RunFor(1f);
        Assert.True(scene.Board.Statistics.TimePlaying > time);
        AssertClean();
    }

    [Fact]
    public void MenuOpensTheLevelMenuWithOptionsAndResume_TheHudOpensMainsDialogs()
    {
        LevelScene scene = Load(2);
        scene.WaitForPlay();
        Main main = Main.main;
        Transform hud = scene.Interface.transform;

        Click(hud, "btMenu");
        Dialog menu = scene.Interface.formMenu;
        Assert.Equal(new[] { menu }, Dialogs.Modals);
        FrameLoop.RunFor(0.6f);
        Click(menu, "btOptions");
        // Options opens on top of the level menu, so both are modal in that order until Options is
        // closed.
        Assert.Equal(new[] { menu, main.formOptions }, Dialogs.Modals);
        Assert.True(main.formOptions.gameObject.activeSelf);
        Dialogs.CloseDialog(main.formOptions);
        FrameLoop.RunFor(0.8f);
        Click(menu, "btResume");
        FrameLoop.RunFor(0.8f);
        Assert.Empty(Dialogs.Modals);
        Assert.False(menu.gameObject.activeSelf);

        // Each HUD button must open exactly its one Main dialog as the only modal; each dialog is
        // closed before the next button is tried.
        foreach ((string button, Func<Dialog> dialog) in new (string, Func<Dialog>)[]
                 {
                     ("btOptions", () => main.formOptions), ("btQuitGame", () => main.formQuitGame),
                     ("btTutorial", () => main.formTutorial)
                 })
        {
            Click(hud, button);
            Assert.Equal(new[] { dialog() }, Dialogs.Modals);
            Assert.True(dialog().gameObject.activeSelf);
            Dialogs.CloseDialog(dialog());
            FrameLoop.RunFor(0.8f);
        }
        AssertClean();
    }

    [Fact]
    public void RestartLevelFadesTheBoardAndLoadsTheLevelAgainThroughTheLoadingScene()
    {
        LevelScene scene = Load(2);
        scene.WaitForPlay();
        // Restart is clicked on the menu form without opening it first; the board is left not
        // completed and "level" is queued for the loading scene.
        Click(scene.Interface.formMenu, "btRestartLevel");
        Assert.Equal(BoardStatus.bsNotCompleted, scene.Board.Status);
        Assert.Equal("level", LoadingScreen.LevelToLoad);
        FrameLoop.RunFor(1.2f);
        Assert.Equal("loading", SceneManager.GetActiveScene().name);

        Wait(() => SceneManager.GetActiveScene().name == "level", 5f);
        // The reload builds a new LevelScene on the same level 2.
        Assert.NotSame(scene, LevelScene.Current);
        Assert.Equal(2, LevelScene.Current.Board.Info.Level);
        LevelScene.Current.WaitForPlay();
        Assert.True(LevelScene.Current.Interface.Playing);
        AssertClean();
    }

    [Theory]
    [InlineData("btMap", "map")]
    [InlineData("btMainMenu", "mainmenu")]
    public void TheMenuLeavesTheLevelForTheMapOrTheMainMenu(string button, string target)
    {
        LevelScene scene = Load(2);
        scene.WaitForPlay();
        Click(scene.Interface.transform, "btMenu");
        FrameLoop.RunFor(0.6f);
        Click(scene.Interface.formMenu, button);
        Assert.Empty(Dialogs.Modals);
        FrameLoop.RunFor(1.2f);
        Assert.Equal("loading", SceneManager.GetActiveScene().name);
        Assert.Equal(target, LoadingScreen.LevelToLoad);
        // Both the queued scene and the last scene loaded name the target.
        Assert.Equal(target, LoadingScreen.LastLevelLoaded);
        AssertClean();
    }

}
