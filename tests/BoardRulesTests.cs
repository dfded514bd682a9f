/*
 * The board's rules through the game's own classes: power-ups made from runs of four (Expert), five
 * and L shapes and the pattern each one detonates, obstacles hit by a run beside them, pieces freed
 * from lianas and thorns, the gold tile and the rune, the growth of thorns and imps after moves,
 * the hint and the shuffle of an idle board. The boards are set with the game's Token.TrocaTipo on
 * a background of token1-3 in which no two neighbours in a line match (so no run, and none made by
 * moving a background piece), and runs are drawn in token4. While the board settles the background
 * is painted again each frame, so falls make no chance runs; spawning is off (Board.SpawnActive),
 * so no new piece reuses a despawned one that a test follows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardRulesTests : LevelTest
{
    // Four in a line makes a power-up on Expert only.
    [Theory]
    [InlineData(Difficulty.Expert, "1,4 2,4 4,4", "3,5", "3,4", TipoToken.OnboardPowerUp01, 4)]
    [InlineData(Difficulty.Casual, "1,4 2,4 4,4", "3,5", "3,4", TipoToken.Token, 4)]
    [InlineData(Difficulty.Casual, "1,4 2,4 4,4 5,4", "3,5", "3,4", TipoToken.OnboardPowerUp02a, 5)]
    [InlineData(Difficulty.Casual, "3,1 3,2 3,4 3,5", "4,3", "3,3", TipoToken.OnboardPowerUp02b, 5)]
    [InlineData(Difficulty.Casual, "1,4 2,4 3,5 3,6", "4,4", "3,4", TipoToken.OnboardPowerUp03, 5)]
    public void SwapIntoALineOfFourOrFiveOrAnLMakesItsPowerUpWhereThePieceMoved(Difficulty difficulty, string run,
        string from, string to, TipoToken made, int removed)
    {
        LevelScene scene = Play(1, difficulty);
        int before = scene.Board.Statistics.Tokens;
        Move(scene, run, from, to);

        Assert.Equal(1, scene.Board.Statistics.Movements);
        Assert.Equal(removed, scene.Board.Statistics.Tokens - before);
        Token[] specials = scene.Board.TokenList.Where(t => t.Info.TipoToken != TipoToken.Token).ToArray();
        if (made == TipoToken.Token)
        {
            Assert.Empty(specials);
        }
        else
        {
            // Made in the tab the piece moved to (from which it may fall into the emptied run).
            Token powerUp = Assert.Single(specials);
            Assert.Equal(made, powerUp.Info.TipoToken);
            Assert.Equal(Cells(to)[0].x, powerUp.Anexadoem.Coluna);
        }
        AssertClean();
    }

    [Theory]
    [InlineData(TipoToken.OnboardPowerUp01, Difficulty.Casual, "3,3", "2,2 4,2 2,4 4,4")]
    [InlineData(TipoToken.OnboardPowerUp01, Difficulty.Expert, "3,3", "2,2 4,2 2,4 4,4 1,1 5,1 1,5 5,5")]
    [InlineData(TipoToken.OnboardPowerUp02a, Difficulty.Casual, "3,3", "1,3 2,3 4,3 5,3 6,3")]
    [InlineData(TipoToken.OnboardPowerUp02b, Difficulty.Casual, "3,3", "3,1 3,2 3,4 3,5 3,6")]
    [InlineData(TipoToken.OnboardPowerUp03, Difficulty.Casual, "2,2", "1,2 3,2 4,2 5,2 2,1 2,3 2,4 2,5")]
    public void EachPowerUpPressedTwiceDetonatesItsPattern(TipoToken kind, Difficulty difficulty, string at, string hits)
    {
        LevelScene scene = Play(1, difficulty);
        (int x, int y) p = Cells(at)[0];
        // Made as the game makes it: the piece that dies carries the power-up's name.
        scene.TokenAt(p.x, p.y).SpawnAoMorrer = kind.ToString();
        scene.TokenAt(p.x, p.y).Despawn();
        FrameLoop.RunFor(0.6f);
        Token powerUp = scene.TokenAt(p.x, p.y);
        Assert.Equal(kind, powerUp.Info.TipoToken);

        var pieces = new Dictionary<(int x, int y), Token>();
        foreach (BoardTab tab in scene.Board.Tabs)
            if (tab.TemToken())
                pieces[(tab.Coluna, tab.Linha)] = tab.Token;
        Press(powerUp);
        Press(powerUp);
        Settle(scene, 3f);

        Assert.False(scene.Pool.IsSpawned(powerUp.transform));
        Assert.Equal(Cells(hits).OrderBy(c => c),
                     pieces.Keys.Where(c => !scene.Pool.IsSpawned(pieces[c].transform)).OrderBy(c => c));
        AssertClean();
    }

    [Fact]
    public void ARadialPowerUpGoneToThePoolLeavesNoShrinkOnThePieceThatReusesIt()
    {
        LevelScene scene = Play(1);
        // Made as the game makes it and set off, while refills take pieces from the pool again.
        scene.TokenAt(3, 3).SpawnAoMorrer = TipoToken.OnboardPowerUp03.ToString();
        scene.TokenAt(3, 3).Despawn();
        FrameLoop.RunFor(0.6f);
        Token powerUp = scene.TokenAt(3, 3);
        Press(powerUp);
        Press(powerUp);
        scene.Board.SpawnActive = true;
        // Until the power-up's own instance is back on the board as a plain piece.
        for (int i = 0; i < 600 && !(scene.Pool.IsSpawned(powerUp.transform) && powerUp.Info.TipoToken == TipoToken.Token); i++)
            Settle(scene, FrameLoop.FrameTime);
        Settle(scene, 1.5f);

        Assert.True(scene.Pool.IsSpawned(powerUp.transform));
        Assert.Equal(Vector3.one, powerUp.transform.localScale);
        AssertClean();
    }

    [Fact]
    public void RunsBesideObstaclesHitThem_GrassBreaksOnTheFirstHitRockAndIceOnTheSecondMetalOnTheThird()
    {
        LevelScene scene = Play(2);
        Board board = scene.Board;
        Token rock = scene.TokenAt(1, 6), grass = scene.TokenAt(4, 6), imp = scene.TokenAt(5, 6), metal = scene.TokenAt(6, 6);
        const string besideRock = "1,5 2,5 3,5", besideGrassImpMetal = "4,5 5,5 6,5";
        // Ice beside the rock, placed as the editor places it.
        scene.TokenAt(2, 6).Despawn();
        Token ice = board.Tabs[2, 6].SpawnToken(false, TipoToken.Ice);

        Round(scene, besideRock);
        Assert.Equal("rock_02", rock.tokenSprite.sprite.name);
        Assert.Equal("ice_obs_02", ice.tokenSprite.sprite.name);
        Assert.True(scene.Pool.IsSpawned(ice.transform));
        Round(scene, besideGrassImpMetal);
        Assert.False(scene.Pool.IsSpawned(grass.transform));
        Assert.Equal(1, board.Objectives.Grass.QtdeCompleted);
        Assert.False(scene.Pool.IsSpawned(imp.transform));
        Assert.Equal(1, board.Objectives.Imp.QtdeCompleted);
        Assert.Equal("metal_02", metal.tokenSprite.sprite.name);

        Round(scene, besideRock);
        Assert.False(scene.Pool.IsSpawned(rock.transform));
        Assert.False(scene.Pool.IsSpawned(ice.transform));
        Assert.Equal(1, board.Objectives.Rock.QtdeCompleted);
        Round(scene, besideGrassImpMetal);
        Assert.Equal("metal_03", metal.tokenSprite.sprite.name);
        Assert.True(scene.Pool.IsSpawned(metal.transform));
        Round(scene, besideGrassImpMetal);
        Assert.False(scene.Pool.IsSpawned(metal.transform));
        Assert.Equal(1, board.Objectives.Metal.QtdeCompleted);
        AssertClean();
    }

    [Fact]
    public void RunThroughAHeldPieceFreesItInsteadOfRemovingIt_AndMakesNoPowerUp()
    {
        // Expert, so the four in column 5 would make a power-up but for the liana.
        LevelScene scene = Play(2, Difficulty.Expert);
        Board board = scene.Board;
        Token liana = scene.TokenAt(5, 3), thorn = scene.TokenAt(2, 2);
        int before = board.Statistics.Tokens;
        Round(scene, "5,1 5,2 5,3 5,4 1,2 2,2 3,2");

        Assert.Equal(5, board.Statistics.Tokens - before);
        Assert.DoesNotContain(board.TokenList, t => t.Info.TipoToken >= TipoToken.OnboardPowerUp01);
        foreach (Token held in new[] { liana, thorn })
        {
            // Still on the board, and free to be moved again.
            Assert.True(scene.Pool.IsSpawned(held.transform));
            Assert.Equal(TabObstacle.None, held.PresoPattern);
            Assert.True(held.PodeFocar());
        }
        Assert.Equal(1, board.Objectives.Liana.QtdeCompleted);
        Assert.Equal(1, board.Objectives.Thorn.QtdeCompleted);
        Assert.Empty(board.ThornList);
        Assert.Equal(1, board.Tabs[2, 2].BlockGrowThornUntil);
        AssertClean();
    }

    [Fact]
    public void RuneAtTheBottomCountsForItsObjective_GoldTileCollectedIsRecordedAndLoadsPlain()
    {
        LevelScene scene = Play(2);
        Board board = scene.Board;
        Token rune = scene.TokenAt(3, 3);

        Round(scene, "3,4 3,5 3,6");
        Assert.False(scene.Pool.IsSpawned(rune.transform));
        Assert.Equal(1, board.Runes.GetItem("rune01").QtdeCompleted);
        Assert.True(board.Runes.Completed());
        Assert.Empty(board.RunesList);

        Assert.Equal(1, board.Tabs[2, 4].GoldTile);
        Round(scene, "2,3 2,4 2,5");
        Assert.Equal(new[] { "2_2_4" }, scene.Player().GoldCollected);
        Assert.Equal(1, board.Objectives.GoldTile.QtdeCompleted);
        Assert.Equal(0, board.Tabs[2, 4].GoldTile);
        Assert.False(board.Tabs[2, 4].SpriteTokenGold.gameObject.activeSelf);

        BoardSaveLoad.Load(2, false);
        Assert.Equal(0, board.Tabs[2, 4].GoldTile);
        Assert.False(board.Tabs[2, 4].SpriteTokenGold.gameObject.activeSelf);
        AssertClean();
    }

    [Fact]
    public void ThornsAndImpsGrowEverySecondMoveOnly()
    {
        LevelScene scene = Play(2);
        Board board = scene.Board;

        Move(scene, "1,1 2,1", "3,2", "3,1");
        Assert.Equal(1, board.Statistics.Movements);
        Assert.Single(board.ThornList);
        Assert.Single(board.SkullList);

        Move(scene, "4,1 5,1", "6,2", "6,1");
        Assert.Equal(2, board.Statistics.Movements);
        // The thorn tries its left neighbour first, the imp the piece above it.
        Assert.Equal(TabObstacle.Thorn2, scene.TokenAt(1, 2).PresoPattern);
        Assert.Equal(TipoToken.Imp, scene.TokenAt(5, 5).Info.TipoToken);
        Assert.Equal(2, board.ThornList.Count);
        Assert.Equal(2, board.SkullList.Count);

        // The counts start again from two moves: nothing more grows while no move is made.
        Settle(scene, 3f);
        Assert.Equal(2, board.ThornList.Count);
        Assert.Equal(2, board.SkullList.Count);
        AssertClean();
    }

    [Fact]
    public void IdleBoardHintsItsMove_WithNoMoveLeftItShuffles()
    {
        LevelScene scene = Play(1, spawn: true);
        Board board = scene.Board;
        // Play time, which the shuffle waits for, counts from the first move.
        OneMoveBoard(scene);
        Press(scene.TokenAt(3, 6));
        Press(scene.TokenAt(3, 5));
        FrameLoop.RunFor(0.3f);
        Settle(scene, 2f, 5);
        Assert.Equal(1, board.Statistics.Movements);

        // Token3 at (1,5) and (3,6) on a background with no move: the one move is (3,6) up.
        OneMoveBoard(scene);
        Dictionary<Token, BoardTab> placed = board.TokenList.ToDictionary(t => t, t => t.Anexadoem);
        HintArrow arrow = scene.Interface.HintArrow;
        for (int i = 0; i < 1200 && !arrow.gameObject.activeSelf; i++)
            FrameLoop.Frame();
        Assert.True(arrow.gameObject.activeSelf);
        Assert.Equal(HintArrowDirection.Up, arrow.Direction);
        Assert.Equal(scene.TokenAt(3, 6).transform.position.x, arrow.transform.position.x);
        Assert.True(board.Statistics.TimePlaying > 5f);
        Assert.False(scene.Interface.labelNoValidMoves.gameObject.activeSelf);
        Assert.All(placed, p => Assert.Same(p.Value, p.Key.Anexadoem));

        // (1,5) back to its background kind: no move is left.
        scene.TokenAt(1, 5).TrocaTipo("token2");
        FrameLoop.RunFor(3f);
        Assert.True(scene.Interface.labelNoValidMoves.gameObject.activeSelf);
        FrameLoop.RunFor(4f);
        Assert.True(placed.Count(p => p.Key.Anexadoem != p.Value) > placed.Count / 2);
        AssertClean();
    }

    [Fact]
    public void APiecePairedWithItselfInAShuffleEndsOnItsOwnTab()
    {
        LevelScene scene = Play(1);
        Token piece = scene.TokenAt(3, 3);
        BoardTab tab = piece.Anexadoem;
        piece.FazShuffleCom(piece);
        Settle(scene, 3.5f);

        Assert.Same(tab, piece.Anexadoem);
        Assert.Same(piece, tab.Token);
        Assert.Null(piece.FazendoShuffleCom);
        AssertClean();
    }

    // ---- Boards ----

    /// <summary>Starts the level and lets it fill and settle 1 s into play.</summary>
    private static LevelScene Play(int level, Difficulty difficulty = Difficulty.Casual, bool spawn = false)
    {
        LevelScene scene = Load(level, difficulty);
        // Painted from the start, while the intro holds the pieces, so no run forms as it fills.
        for (int i = 0; i < 600 && !scene.Interface.Playing; i++)
        {
            Paint(scene, 3, true);
            FrameLoop.Frame();
        }
        Settle(scene, 1f);
        scene.Board.SpawnActive = spawn;
        return scene;
    }

    /// <summary>
    /// The background: kinds as (col + 2 row) % kinds, on every plain piece not on its way out
    /// (blocked, unless asked). With 3 kinds neighbours in a line always differ; with 5 no swap
    /// makes a run either.
    /// </summary>
    private static void Paint(LevelScene scene, int kinds = 3, bool blocked = false)
    {
        foreach (BoardTab tab in scene.Board.Tabs)
            if (tab.TemToken() && (blocked || !tab.Token.Blocked) && !tab.Token.Morrendo)
                tab.Token.TrocaTipo("token" + ((tab.Coluna + 2 * tab.Linha) % kinds + 1));
    }

    /// <summary>Runs the board, painting the background each frame, so falls make no new run.</summary>
    private static void Settle(LevelScene scene, float seconds, int kinds = 3)
    {
        for (float t = 0; t < seconds; t += FrameLoop.FrameTime)
        {
            FrameLoop.Frame();
            Paint(scene, kinds);
        }
    }

    /// <summary>Token1-5 with no move, then token3 at (1,5) and (3,6): the one move is (3,6) up.</summary>
    private static void OneMoveBoard(LevelScene scene)
    {
        Paint(scene, 5);
        scene.TokenAt(1, 5).TrocaTipo("token3");
        scene.TokenAt(3, 6).TrocaTipo("token3");
    }

    private static Token[] Mark(LevelScene scene, string cells)
    {
        return Cells(cells).Select(c =>
        {
            Assert.True(scene.Board.Tabs[c.x, c.y].TemToken(), "no plain piece at " + c);
            scene.TokenAt(c.x, c.y).TrocaTipo("token4");
            return scene.TokenAt(c.x, c.y);
        }).ToArray();
    }

    /// <summary>A run drawn in token4, left to the board's own match check, then settled.</summary>
    private static void Round(LevelScene scene, string run)
    {
        Paint(scene);
        Token[] marked = Mark(scene, run);
        for (int i = 0; i < 30 && !marked.Any(t => t.Blocked); i++)
            FrameLoop.Frame();
        Settle(scene, 1.5f);
    }

    /// <summary>A move by mouse: token4 drawn at run and from, from swapped into to, then settled.</summary>
    private static void Move(LevelScene scene, string run, string from, string to)
    {
        Paint(scene);
        Mark(scene, run + " " + from);
        (int x, int y) a = Cells(from)[0], b = Cells(to)[0];
        Press(scene.TokenAt(a.x, a.y));
        Press(scene.TokenAt(b.x, b.y));
        FrameLoop.RunFor(0.3f);
        Settle(scene, 2f);
    }

    /// <summary>"col,row col,row ..." as cells.</summary>
    private static (int x, int y)[] Cells(string cells)
    {
        return cells.Split(' ').Select(s => s.Split(','))
                    .Select(p => (int.Parse(p[0]), int.Parse(p[1]))).ToArray();
    }
}
