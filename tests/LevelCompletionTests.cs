/*
 * The end of a level through the game's own classes: meeting the objectives completes it, the
 * results screen rates it by moves or seconds, counts its figures up and keeps the best stars,
 * continue records the level and goes on to the map; and the limits, out of moves in Challenge
 * and out of time in Timed, open their dialogs. The scene is built by LevelScene.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelCompletionTests : LevelTest
{
    [Fact]
    public void MeetingTheObjectivesCompletesRatesCountsUpAndContinueMovesOnToTheMap()
    {
        LoadingScreen.LevelToLoad = "";
        // A seed whose first board makes no run as it settles.
        LevelScene scene = Load(1, seed: 2);
        Board board = scene.Board;
        scene.WaitForPlay();
        FrameLoop.RunFor(0.5f);

        // Level 1 asks for six token1 and six token2: two moves that each make a run of both.
        for (int move = 1; move <= 2; move++)
        {
            Assert.Equal(BoardStatus.bsPlaying, board.Status);
            DoubleRun(scene);
            FrameLoop.RunFor(move == 1 ? 2f : 0.5f);
        }
        GameObject form = scene.Interface.formLevelCompleted.gameObject;
        var results = form.GetComponent<formLevelCompleted>();
        Wait(() => form.activeSelf, 3f);
        Assert.Equal(2, board.Statistics.MovementsOnLevelCompleted);
        Assert.Equal(18, board.Statistics.MovementsLeftOnLevelCompleted);
        Assert.Equal(3, board.Statistics.Stars);
        Assert.Equal(3, scene.Player().LevelInfo(1).Stars);
        Assert.Equal("0", results.labelScore.text);

        // The score counts up over about a second once the stars are in (2 / Turbo s).
        FrameLoop.RunFor(1.43f + 0.5f);
        int shown = int.Parse(results.labelScore.text);
        Assert.InRange(shown, 1, board.Statistics.Score - 1);
        FrameLoop.RunFor(5f);
        Assert.Equal(board.Statistics.Score.ToString(), results.labelScore.text);
        Assert.Equal("2", results.lbMoviments.text);
        Assert.Equal("18", results.lbRemainingMovements.text);
        Assert.True(results.lbRemainingMovements.transform.parent.gameObject.activeSelf);
        Assert.False(results.lbRemainingTime.transform.parent.gameObject.activeSelf);
        Assert.True(results.Star3.gameObject.activeSelf);
        Assert.Equal(" x6", results.Objectives[1].labelQtde.text);
        Assert.Equal(0f, results.Objectives[2].transform.localScale.x);

        results.btContinue.GetComponent<Button>().onClick.Invoke();
        PlayerSaveData player = scene.Player();
        Assert.True(player.LevelInfo(1).Completed);
        Assert.Equal(2, player.Level);
        Assert.Equal(2, player.UnlockedLevel);
        Assert.Equal(0, player.RunesFound);
        PlayerSaveData saved = Saved();
        Assert.Equal(2, saved.Level);
        Assert.Equal(3, saved.LevelInfo(1).Stars);
        FrameLoop.RunFor(1.2f);
        Assert.Equal("loading", SceneManager.GetActiveScene().name);
        Assert.Equal("map", LoadingScreen.LevelToLoad);
        AssertClean();
    }

    [Fact]
    public void StarsFollowTheThresholdsByMovesInChallengeAndBySecondsInTimed()
    {
        LevelScene scene = Load(1, seed: 2);
        scene.WaitForPlay();
        scene.Board.Skip();
        GameObject form = scene.Interface.formLevelCompleted.gameObject;
        Wait(() => form.activeSelf, 2f);

        // Level 1: 14, 16 and 20 moves; 72, 96 and 120 seconds. Each bound still earns its star.
        BoardStatistics stats = scene.Board.Statistics;
        foreach ((GameMode mode, int value, int stars) in new[]
                 {
                     (GameMode.gmChallenge, 14, 3), (GameMode.gmChallenge, 15, 2), (GameMode.gmChallenge, 16, 2),
                     (GameMode.gmChallenge, 17, 1), (GameMode.gmChallenge, 20, 1), (GameMode.gmChallenge, 21, 0),
                     (GameMode.gmTimed, 72, 3), (GameMode.gmTimed, 73, 2), (GameMode.gmTimed, 96, 2),
                     (GameMode.gmTimed, 97, 1), (GameMode.gmTimed, 120, 1), (GameMode.gmTimed, 121, 0)
                 })
        {
            scene.Player().GameMode = mode;
            // The other figure always earns three stars, so only the mode's own one rates.
            stats.MovementsOnLevelCompleted = mode == GameMode.gmChallenge ? value : 0;
            stats.TimeOnLevelCompleted = mode == GameMode.gmTimed ? value : 0;
            form.SetActive(false);
            form.SetActive(true);
            Assert.True(stars == stats.Stars, mode + " " + value + ": " + stats.Stars + " stars");
        }
        AssertClean();
    }

    [Fact]
    public void RunesHoldCompletionThenTimedResultsShowTheTimeAndContinueAddsTheRunes()
    {
        LevelScene scene = Load(2, Difficulty.Casual, GameMode.gmTimed);
        Board board = scene.Board;
        scene.WaitForPlay();

        // Level 2: six token1, the gold tile and the rock met, 100 s played; its rune still on the board.
        foreach (BoardObjective o in new[] { board.Objectives.Token1, board.Objectives.GoldTile, board.Objectives.Rock })
            o.QtdeCompleted = o.Qtde;
        board.Statistics.TimePlaying = 100.5f;
        FrameLoop.RunFor(2f);
        Assert.Equal(BoardStatus.bsPlaying, board.Status);

        LevelObjectives.instance.RuneFound("rune01");
        GameObject form = scene.Interface.formLevelCompleted.gameObject;
        Wait(() => form.activeSelf, 2f);
        Assert.Equal(100, board.Statistics.TimeOnLevelCompleted);
        Assert.Equal(2, board.Statistics.Stars);
        var results = form.GetComponent<formLevelCompleted>();
        FrameLoop.RunFor(8f);
        Assert.Equal("1:40", results.lbTime.text);
        Assert.Equal("0:50", results.lbRemainingTime.text);
        Assert.True(results.lbRemainingTime.transform.parent.gameObject.activeSelf);
        Assert.False(results.lbRemainingMovements.transform.parent.gameObject.activeSelf);

        results.btContinue.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, scene.Player().RunesFound);
        Assert.Equal(2, scene.Player().LevelInfo(2).Stars);
        Assert.True(scene.Player().LevelInfo(2).Completed);
        AssertClean();
    }

    [Fact]
    public void AWorseReplayKeepsTheStarsAddsNoRunesAndLeavesUnlockedLevels()
    {
        LevelScene scene = Load(2);
        PlayerSaveData player = scene.Player();
        player.LevelInfo(2).Completed = true;
        player.LevelInfo(2).Stars = 3;
        player.UnlockedLevel = 5;
        player.RunesFound = 4;
        scene.WaitForPlay();

        // 21 moves: one star on level 2 (17, 20, 25).
        scene.Board.Statistics.Movements = 21;
        scene.Board.Skip();
        GameObject form = scene.Interface.formLevelCompleted.gameObject;
        Wait(() => form.activeSelf, 2f);
        Assert.Equal(1, scene.Board.Statistics.Stars);
        form.GetComponent<formLevelCompleted>().btContinue.GetComponent<Button>().onClick.Invoke();

        Assert.Equal(3, player.LevelInfo(2).Stars);
        Assert.Equal(4, player.RunesFound);
        Assert.Equal(3, player.Level);
        Assert.Equal(5, player.UnlockedLevel);
        AssertClean();
    }

    [Fact]
    public void InChallengeTheLastMoveOpensTheOutOfMovesDialog()
    {
        LevelScene scene = Load(1);
        Board board = scene.Board;
        scene.WaitForPlay();

        // One move left of 20; the clock past the time limit means nothing in Challenge.
        board.Statistics.Movements = 19;
        board.Statistics.TimePlaying = 500;
        FrameLoop.RunFor(1.5f);
        Assert.Empty(Dialogs.Modals);

        DoubleRun(scene);
        Wait(() => scene.Interface.formNoMovesLeft.gameObject.activeSelf, 3f);
        Assert.Equal(20, board.Statistics.Movements);
        Assert.Equal(new[] { scene.Interface.formNoMovesLeft }, Dialogs.Modals);
        Assert.False(scene.Interface.Playing);
        Assert.Equal(BoardStatus.bsPlaying, board.Status);
        AssertClean();
    }

    [Fact]
    public void InTimedTheClockRunsFromTheFirstMoveAndRunningOutOpensTheTimeOverDialog()
    {
        LevelScene scene = Load(1, Difficulty.Casual, GameMode.gmTimed);
        Board board = scene.Board;
        scene.WaitForPlay();
        FrameLoop.RunFor(2f);
        Assert.Equal(0f, board.Statistics.TimePlaying);

        DoubleRun(scene);
        FrameLoop.RunFor(2f);
        Assert.InRange(board.Statistics.TimePlaying, 1.5f, 2f);

        // Two seconds left of 120; moves past the move limit mean nothing in Timed.
        board.Statistics.Movements = 30;
        board.Statistics.TimePlaying = 118;
        FrameLoop.RunFor(1.5f);
        Assert.Empty(Dialogs.Modals);
        Wait(() => scene.Interface.formTimeOver.gameObject.activeSelf, 1f);
        Assert.True(board.Statistics.TimePlaying >= 120);
        Assert.Equal(new[] { scene.Interface.formTimeOver }, Dialogs.Modals);
        Assert.False(scene.Interface.Playing);
        AssertClean();
    }

    // ---- Play ----

    /// <summary>
    /// Paints the board with runs of no kind (token3 to token5) and, in its top left corner,
    /// token1 token1 token2 over token2 token2 token1, then swaps the two pieces of column 3:
    /// one move that makes a run of token1 and one of token2.
    /// </summary>
    private static void DoubleRun(LevelScene scene)
    {
        for (int c = 1; c <= 6; c++)
            for (int r = 1; r <= 6; r++)
                scene.TokenAt(c, r).TrocaTipo("token" + ((c + 2 * r) % 3 + 3));
        string[] top = { "token1", "token1", "token2" }, below = { "token2", "token2", "token1" };
        for (int c = 1; c <= 3; c++)
        {
            scene.TokenAt(c, 1).TrocaTipo(top[c - 1]);
            scene.TokenAt(c, 2).TrocaTipo(below[c - 1]);
        }
        Press(scene.TokenAt(3, 1));
        Press(scene.TokenAt(3, 2));
    }
}
