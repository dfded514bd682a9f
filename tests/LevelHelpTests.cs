/*
 * The level's tutorial steps through the game's own classes: with the player's ShowHelp on,
 * LevelInterface.CheckHelp shows each level's steps in formHelp once, keeps their tags in the
 * player's Help and unlocks the power-up a step presents; the level-1 swap step points at the
 * token7 pieces; the first step's panel goes on or turns help off; a step of several tags shows
 * each in one place; the bonus power-up help shows once. The pieces are painted in token1-3 so
 * that no neighbours in a line match (see BoardRulesTests) wherever a test makes its own run.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelHelpTests : LevelTest
{
    [Fact]
    public void LevelOneShowsTheSwapStepOnTheToken7PiecesThenTheBushAndAfterFiveMovesTheTaskbar()
    {
        LevelScene scene = LoadWithHelp(1);
        formHelp help = scene.Interface.formHelp;
        // Just before play, a move of other pieces at the top, found first by a hint of any kind:
        // token4 at (4,1), (5,1) and (6,2), on token1-3 with no neighbours in a line alike.
        FrameLoop.RunFor(3.3f);
        foreach (BoardTab tab in scene.Board.Tabs)
            if (tab.TemToken() && tab.Token.tokenname != "token7")
                tab.Token.TrocaTipo("token" + ((tab.Coluna + 2 * tab.Linha) % 3 + 1));
        foreach ((int c, int r) in new[] { (4, 1), (5, 1), (6, 2) })
            scene.TokenAt(c, r).TrocaTipo("token4");
        WaitForStep(scene);
        Assert.Equal(LocalizationManager.GetTranslation("help_swapmode"), help.labelHelp.text);
        Assert.True(help.formSkip.gameObject.activeSelf);
        Assert.True(help.ShowHelp.gameObject.activeSelf);
        Assert.False(help.GetComponent<Button>().enabled);
        // The hint found the one move CombinaCom accepts in swap mode: (6,5) down beside the others.
        Token[] token7 = { scene.TokenAt(4, 6), scene.TokenAt(5, 6), scene.TokenAt(6, 5) };
        Assert.All(token7, t => Assert.Equal("token7", t.tokenname));
        Assert.Equal(3, help.HelpTokens.Count);
        Assert.All(token7, t => Assert.Contains(t, help.HelpTokens));
        Assert.False(scene.Board.ShowingHelpSwapMode);
        HintArrow arrow = scene.Interface.HintArrow;
        Assert.True(arrow.gameObject.activeSelf);
        Assert.Equal(HintArrowDirection.Down, arrow.Direction);
        Assert.Equal(token7[2].transform.position.x, arrow.transform.position.x);

        Click(help.formSkip, "btContinue");
        FrameLoop.RunFor(0.8f);
        Assert.Empty(Dialogs.Modals);
        Assert.True(scene.Player().ShowHelp);
        Press(token7[2]);
        Press(scene.TokenAt(6, 6));
        FrameLoop.RunFor(1.5f);
        Assert.Equal(1, scene.Board.Statistics.Movements);
        Assert.DoesNotContain(scene.Board.TokenList, t => t.tokenname == "token7");

        Assert.Equal(new[] { "help_bush" }, Steps(scene, 8f));
        scene.Board.Statistics.Movements = 5;
        WaitForStep(scene);
        Assert.Equal(LocalizationManager.GetTranslation("help_taskbar"), help.labelHelp.text);
        Assert.True(scene.Interface.HelpMask.gameObject.activeSelf);
        Assert.True(scene.Interface.ArrowHelp.gameObject.activeSelf);
        FrameLoop.RunFor(0.6f);
        help.GetComponent<Button>().onClick.Invoke();
        Assert.Empty(Steps(scene, 8f));
        Assert.Equal(new[] { "help_swapmode", "help_bush", "help_taskbar" }, scene.Player().Help);
        Assert.False(scene.Interface.HelpMask.gameObject.activeSelf);
        Assert.False(scene.Interface.ArrowHelp.gameObject.activeSelf);
        AssertClean();
    }

    // Each level's steps in order; "moves" makes five moves and "gold" collects a gold tile, after
    // the first steps. The steps are kept: the level restarted shows none again.
    [Theory]
    [InlineData(2, GameMode.gmChallenge, "help_moves", "moves", "help_stars", null)]
    [InlineData(2, GameMode.gmTimed, "help_time", "moves", "help_stars_time", null)]
    [InlineData(3, GameMode.gmChallenge, "help_rune help_dagger", "", "", LevelPowerUps.Dagger)]
    [InlineData(4, GameMode.gmChallenge, "", "gold", "help_goldentile", null)]
    [InlineData(5, GameMode.gmChallenge, "help_upgrade", "", "", null)]
    [InlineData(6, GameMode.gmChallenge, "help_vine", "", "", null)]
    [InlineData(7, GameMode.gmChallenge, "help_shears", "", "", LevelPowerUps.Shears)]
    [InlineData(8, GameMode.gmChallenge, "", "moves", "", null)]
    [InlineData(11, GameMode.gmChallenge, "help_rock", "", "", null)]
    [InlineData(12, GameMode.gmChallenge, "help_hammer", "", "", LevelPowerUps.Hammer)]
    public void EachLevelShowsItsStepsOnceAndNotAgain(int level, GameMode mode, string first, string then,
                                                     string after, LevelPowerUps? unlocked)
    {
        LevelScene scene = LoadWithHelp(level, mode);
        Assert.Equal(Tags(first), Steps(scene, 10f));
        if (then == "moves")
            scene.Board.Statistics.Movements = 5;
        if (then == "gold")
            CollectGold(scene, 2, 4);
        Assert.Equal(Tags(after), Steps(scene, 8f));
        Assert.Equal(Tags(first + " " + after), scene.Player().Help);
        Assert.Equal(unlocked == null ? new LevelPowerUps[0] : new[] { unlocked.Value },
                     scene.Player().PowerUp.Where(p => p.Unlocked).Select(p => p.PowerUp));

        scene.Interface.RestartLevel();
        Wait(() => SceneManager.GetActiveScene().name == "level", 5f);
        LevelScene.Current.WaitForPlay();
        if (then == "moves")
            LevelScene.Current.Board.Statistics.Movements = 5;
        Assert.Empty(Steps(LevelScene.Current, 10f));
        AssertClean();
    }

    [Fact]
    public void WithHelpOffNoStepShowsButThePowerUpStillUnlocks()
    {
        LevelScene scene = Load(3);
        scene.WaitForPlay();
        Assert.Empty(Steps(scene, 10f));
        Assert.Equal(new[] { "help_dagger" }, scene.Player().Help);
        Assert.Equal(LevelPowerUps.Dagger, scene.Player().PowerUp.Single(p => p.Unlocked).PowerUp);
        AssertClean();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheFirstStepSkippedOrClosedWithItsToggleOffTurnsHelpOff(bool skip)
    {
        LevelScene scene = LoadWithHelp(1);
        formHelp help = scene.Interface.formHelp;
        WaitForStep(scene);
        Assert.True(help.ShowHelp.isOn);
        if (skip)
        {
            Click(help.formSkip, "btSkip");
        }
        else
        {
            help.ShowHelp.isOn = false;
            Assert.True(scene.Player().ShowHelp);
            Click(help.formSkip, "btContinue");
        }
        Assert.False(scene.Player().ShowHelp);
        FrameLoop.RunFor(0.8f);
        Assert.Empty(Dialogs.Modals);
        scene.Board.Statistics.Movements = 5;
        Assert.Empty(Steps(scene, 8f));
        Assert.Equal(new[] { "help_swapmode" }, scene.Player().Help);
        AssertClean();
    }

    [Fact]
    public void AStepOfSeveralTagsShowsEachInTheSamePlace()
    {
        LevelScene scene = Load(2);
        scene.WaitForPlay();
        formHelp help = scene.Interface.formHelp;
        scene.Interface.CheckNeedShowHelp(2, new[] { "help_moves", "help_stars", "help_time" }, 0, 120, null);
        foreach (string tag in Tags("help_moves help_stars help_time"))
        {
            FrameLoop.RunFor(0.6f);
            Assert.Equal(tag, help.labelHelp.text);
            Assert.Equal(new Vector2(145, 120), help.GetComponent<RectTransform>().anchoredPosition);
            help.GetComponent<Button>().onClick.Invoke();
        }
        FrameLoop.RunFor(0.8f);
        Assert.Empty(Dialogs.Modals);
        AssertClean();
    }

    [Theory]
    [InlineData(Difficulty.Casual)]
    [InlineData(Difficulty.Expert)]
    public void TheFirstPowerUpPieceOnTheBoardShowsTheBonusHelpOnce(Difficulty difficulty)
    {
        LevelScene scene = LoadWithHelp(8, GameMode.gmChallenge, difficulty);
        scene.WaitForPlay();
        Dialog shown = difficulty == Difficulty.Casual
            ? scene.Interface.formHelpBonusPowerUpCasual
            : scene.Interface.formHelpBonusPowerUpExpert;

        // Made as the game makes it: the piece that dies carries the power-up's name.
        Token piece = scene.TokenAt(3, 3);
        piece.SpawnAoMorrer = TipoToken.OnboardPowerUp02a.ToString();
        piece.Despawn();
        FrameLoop.RunFor(0.5f);
        Assert.Empty(Dialogs.Modals);
        Wait(() => Dialogs.Modals.Contains(shown), 2f);
        Assert.Equal(new[] { shown }, Dialogs.Modals);
        Token powerUp = scene.TokenAt(3, 3);
        Assert.Equal(TipoToken.OnboardPowerUp02a, powerUp.Info.TipoToken);
        Assert.Equal(LayerMask.NameToLayer("UIGlobal"), powerUp.gameObject.layer);
        FrameLoop.RunFor(0.6f);
        Click(shown, "btClose");
        FrameLoop.RunFor(0.8f);
        Assert.Equal(LayerMask.NameToLayer("Board"), powerUp.gameObject.layer);
        Assert.Contains("Bonus_PoweUp", scene.Player().Help);

        piece = scene.TokenAt(5, 3);
        piece.SpawnAoMorrer = TipoToken.OnboardPowerUp02b.ToString();
        piece.Despawn();
        FrameLoop.RunFor(3f);
        Assert.Empty(Dialogs.Modals);
        AssertClean();
    }

    // ---- Helpers ----

    /// <summary>The level loaded as for a player with help on (switched on before play starts).</summary>
    private static LevelScene LoadWithHelp(int level, GameMode mode = GameMode.gmChallenge,
                                           Difficulty difficulty = Difficulty.Casual)
    {
        LevelScene scene = Load(level, difficulty, mode);
        scene.Player().ShowHelp = true;
        return scene;
    }

    private static void WaitForStep(LevelScene scene)
    {
        Wait(() => scene.Interface.formHelp.gameObject.activeSelf, 6f);
    }

    /// <summary>
    /// Runs the level for the given seconds and gives the steps shown meanwhile (each as its help
    /// text, which with no translation is its tag), each closed by a click once it is up.
    /// </summary>
    private static List<string> Steps(LevelScene scene, float seconds)
    {
        var shown = new List<string>();
        formHelp help = scene.Interface.formHelp;
        Dialog dialog = help.GetComponent<Dialog>();
        float upFor = 0;
        for (float t = 0; t < seconds; t += FrameLoop.FrameTime)
        {
            FrameLoop.Frame();
            upFor = Dialogs.Modals.Contains(dialog) ? upFor + FrameLoop.FrameTime : 0;
            if (upFor > 0.6f)
            {
                shown.Add(help.labelHelp.text);
                help.GetComponent<Button>().onClick.Invoke();
                upFor = 0;
            }
        }
        return shown;
    }

    private static string[] Tags(string tags)
    {
        return tags.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)
                   .Select(LocalizationManager.GetTranslation).ToArray();
    }

    /// <summary>A run of token4 through the gold tile at (col, row), on a board with no other run.</summary>
    private static void CollectGold(LevelScene scene, int col, int row)
    {
        foreach (BoardTab tab in scene.Board.Tabs)
            if (tab.TemToken())
                tab.Token.TrocaTipo("token" + ((tab.Coluna + 2 * tab.Linha) % 3 + 1));
        for (int c = col - 1; c <= col + 1; c++)
            scene.TokenAt(c, row).TrocaTipo("token4");
        Wait(() => scene.Board.Objectives.GoldTile.QtdeCompleted > 0, 3f);
    }
}
