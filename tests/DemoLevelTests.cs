/*
 * The demo's shipped levels, 1 to 15 in Casual and Expert, entered as the map enters them: each
 * file loads through Level.Start, holds what its objectives ask for and plays with a move open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DemoLevelTests : LevelTest
{
    /// <summary>
    /// Yields 30 cases, one per level from 1 to 15 for each difficulty, with Casual before Expert:
    /// {1, Casual}, {1, Expert}, {2, Casual}, and so on up to {15, Expert}.
    /// </summary>
    public static IEnumerable<object[]> Levels()
    {
        for (int level = 1; level <= 15; level++)
            foreach (Difficulty difficulty in new[] { Difficulty.Casual, Difficulty.Expert })
                yield return new object[] { level, difficulty };
    }

    [Theory]
    [MemberData(nameof(Levels))]
    public void EachDemoLevelLoadsHoldsWhatItsObjectivesAskAndPlays(int level, Difficulty difficulty)
    {
        LevelScene scene = Load(level, difficulty);
        Board board = scene.Board;
        Assert.Equal(level, board.Info.Level);
        Assert.Equal(difficulty == Difficulty.Expert, board.Info.Expert);
        Assert.NotEmpty(scene.Objectives.Objectives);

        Token[] pieces = board.TokenList.ToArray();
        BoardObjectives o = board.Objectives;
        // Each obstacle objective is checked as an upper bound. A board with more rocks, metal,
        // grass, lianas or gold tiles than its objective asks still passes, while one with fewer
        // fails. An objective whose Qtde is zero passes on any board.
        Assert.True(o.Rock.Qtde <= pieces.Count(t => t.Info.TipoToken == TipoToken.Rock));
        Assert.True(o.Metal.Qtde <= pieces.Count(t => t.Info.TipoToken == TipoToken.Metal));
        Assert.True(o.Grass.Qtde <= pieces.Count(t => t.Info.TipoToken == TipoToken.Grass));
        Assert.True(o.Liana.Qtde <= pieces.Count(t => t.PresoPattern == TabObstacle.Liana));
        Assert.True(o.GoldTile.Qtde <= board.Tabs.Cast<BoardTab>().Count(t => t.GoldTile == 1));
        // Runes are matched exactly rather than as a bound: each rune item's Qtde must equal the
        // number of board runes whose sprite is named after that item.
        foreach (BoardRune rune in board.Runes.Items)
            Assert.Equal(rune.Qtde, board.RunesList.Count(t => t.runeSprite.sprite.name == rune.Item));

        // The play checks run only once WaitForPlay has returned and two more seconds have passed:
        // by then the board must be in bsPlaying and still report a move open.
        scene.WaitForPlay();
        Assert.True(scene.Interface.Playing);
        FrameLoop.RunFor(2f);
        Assert.Equal(BoardStatus.bsPlaying, board.Status);
        Assert.True(board.HasMovementsAvailable());
        AssertClean();
    }
}
