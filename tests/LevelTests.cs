/*
 * The level scene through the game's own classes: Level.Start loading a shipped level file and
 * filling the board, the intro before play, and a move made with the mouse, both one that makes a
 * run and one that goes back. The scene is built by LevelScene as the engine would load it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : LevelTest
{
    [Fact]
    public void StartLoadsLevelOneFillsTheBoardAndPlaysAfterTheIntro()
    {
        LevelScene scene = Load(1);
        Board board = scene.Board;

        Assert.Equal(1, board.Info.Level);
        Assert.False(board.Info.Expert);
        Assert.Equal(20, board.Info.MovementsLimit);
        BoardTab[] visible = board.Tabs.Cast<BoardTab>().Where(t => t.Visible).ToArray();
        Assert.Equal(36, visible.Length);
        foreach (BoardTab tab in visible)
        {
            if (tab.Emptyatstart)
            {
                Assert.Null(tab.Token);
            }
            else
            {
                Assert.Equal(TipoToken.Token, tab.Token.Info.TipoToken);
                Assert.Contains(tab.Token.tokenname, board.Info.AvailableTokens.Append("token7"));
            }
        }
        Assert.Single(visible, t => t.Emptyatstart);
        // The swap tutorial's three token7 pieces, one move from a run.
        Assert.Equal(new[] { 4, 5, 6 }, visible.Where(t => t.Token && t.Token.tokenname == "token7").Select(t => t.Coluna));
        Assert.Empty(Runs(board));

        Assert.Equal(new[] { board.Objectives.Token1, board.Objectives.Token2 },
                     scene.Objectives.Objectives.Select(o => o.Objective));
        Assert.Equal(2, scene.Objectives.ObjectivesPanel.transform.childCount);
        Assert.True(scene.Player().LevelInfo(1).Played);

        // The intro holds input for 3.5 s: a press before then selects nothing.
        Assert.Equal(BoardStatus.bsPlaying, board.Status);
        FrameLoop.RunFor(3.4f);
        Press(scene.TokenAt(2, 2));
        Assert.Null(board.TokenSelecionado);
        Assert.False(scene.Interface.Playing);
        FrameLoop.RunFor(0.2f);
        Assert.True(scene.Interface.Playing);
        Press(scene.TokenAt(2, 2));
        Assert.Same(scene.TokenAt(2, 2), board.TokenSelecionado);
        AssertClean();
    }

    [Fact]
    public void ExpertLoadsTheExpertFileWithItsObstaclesGoldAndRune()
    {
        LevelScene scene = Load(2, Difficulty.Expert);
        Board board = scene.Board;

        Assert.True(board.Info.Expert);
        Assert.Equal(20, board.Info.MovementsLimit);
        Assert.Equal(TipoToken.Rock, scene.TokenAt(1, 6).Info.TipoToken);
        Assert.Equal("rock_01", scene.TokenAt(1, 6).tokenSprite.sprite.name);
        Assert.Equal(TipoToken.Grass, scene.TokenAt(4, 6).Info.TipoToken);
        Assert.Equal(TipoToken.Imp, scene.TokenAt(5, 6).Info.TipoToken);
        Assert.Equal(TipoToken.Metal, scene.TokenAt(6, 6).Info.TipoToken);
        Assert.Equal(TabObstacle.Liana, scene.TokenAt(5, 3).PresoPattern);
        Assert.Equal(TabObstacle.Thorn1, scene.TokenAt(2, 2).PresoPattern);
        Assert.Equal(1, board.Tabs[2, 4].GoldTile);
        Assert.True(board.Tabs[2, 4].SpriteTokenGold.gameObject.activeSelf);
        Token rune = scene.TokenAt(3, 3);
        Assert.Equal(TipoToken.Rune, rune.Info.TipoToken);
        Assert.Equal("rune01", rune.runeSprite.sprite.name);

        // The rune on the board, the gold tile, the rock and the token objective.
        Assert.Equal(4, scene.Objectives.Objectives.Count);
        Assert.Equal(1, board.Runes.GetItem("rune01").Qtde);
        Assert.Same(scene.Objectives.Objectives[0], board.Runes.GetItem("rune01").LevelObjective);
        Assert.Empty(Runs(board));
        AssertClean();
    }

    [Fact]
    public void SwapThatMakesARunScoresCountsAMoveAndRefills_OneThatDoesNotGoesBack()
    {
        // A seed whose first board makes no run as it settles in the intro.
        LevelScene scene = Load(1, seed: 2);
        Board board = scene.Board;
        scene.WaitForPlay();
        FrameLoop.RunFor(0.5f);
        // A fixed board with no run: kind (c + 2r) % 5 + 1, then token3 at (1,5) and (3,6), so that
        // moving (3,6) up makes token3 at (1,5), (2,5), (3,5).
        for (int c = 1; c <= 6; c++)
            for (int r = 1; r <= 6; r++)
                scene.TokenAt(c, r).TrocaTipo("token" + ((c + 2 * r) % 5 + 1));
        scene.TokenAt(1, 5).TrocaTipo("token3");
        scene.TokenAt(3, 6).TrocaTipo("token3");
        Assert.Empty(Runs(board));

        Token left = scene.TokenAt(5, 1), right = scene.TokenAt(6, 1);
        Press(left);
        Press(right);
        FrameLoop.RunFor(0.6f);
        Assert.Same(left, scene.TokenAt(5, 1));
        Assert.Same(right, scene.TokenAt(6, 1));
        Assert.Equal(left.Anexadoem.transform.position.x, left.transform.position.x);
        Assert.Equal(0, board.Statistics.Movements);
        Assert.Equal(0, board.Statistics.Score);

        Token[] run = { scene.TokenAt(1, 5), scene.TokenAt(2, 5), scene.TokenAt(3, 6) };
        Press(run[2]);
        Press(scene.TokenAt(3, 5));
        FrameLoop.RunFor(0.25f);
        Assert.Equal(30, board.Statistics.Score);
        Assert.Equal(1, board.Statistics.Movements);
        Assert.Equal(1, board.Statistics.Matchs);

        for (int i = 0; i < 120 && board.Statistics.Tokens < 3; i++)
            FrameLoop.Frame();
        Assert.Equal(3, board.Statistics.Tokens);
        foreach (Token t in run)
        {
            Assert.False(scene.Pool.IsSpawned(t.transform));
            Assert.False(t.gameObject.activeSelf);
        }

        FrameLoop.RunFor(2f);
        Assert.All(board.Tabs.Cast<BoardTab>().Where(t => t.Visible), t => Assert.NotNull(t.Token));
        Assert.Equal(36, board.TokenList.Count);
        AssertClean();
    }

    /// <summary>The runs of three of one kind in a row or column of the board.</summary>
    private static string[] Runs(Board board)
    {
        var runs = new System.Collections.Generic.List<string>();
        for (int c = 0; c < board.Info.TotalColunas; c++)
            for (int r = 0; r < board.Info.TotalLinhas; r++)
            {
                Token a = board.BoardTokenInColunaLinha(c, r);
                if (a == null || a.Info.TipoToken != TipoToken.Token)
                    continue;
                if (Same(a, board.BoardTokenInColunaLinha(c + 1, r), board.BoardTokenInColunaLinha(c + 2, r))
                    || Same(a, board.BoardTokenInColunaLinha(c, r + 1), board.BoardTokenInColunaLinha(c, r + 2)))
                    runs.Add(c + "," + r);
            }
        return runs.ToArray();
    }

    private static bool Same(Token a, Token b, Token c)
    {
        return b != null && c != null && b.TokenID == a.TokenID && c.TokenID == a.TokenID;
    }
}
