/*
 * The power-up bar through the game's own classes: a power-up unlocked on its level, its gauge
 * filled by the plain pieces removed, dragged onto the board (the host delivers the drag as the
 * event system would) and acting on the pieces its level reaches; Whirlwind pressed; and the
 * upgrade bought with coins. The pieces are painted in token1-3 so that no neighbours in a line
 * match and falls make no chance runs (see BoardRulesTests).
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PowerUpTests : LevelTest
{
    [Fact]
    public void OnLevel3TheDaggerUnlocksFullAndDraggedOntoAPieceKillsItThenTheGaugeEmpties()
    {
        // On level 3 the dagger unlocks with its gauge full.
        LevelScene scene = Play(3);
        LevelPowerUp dagger = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Dagger);
        Assert.True(dagger.ReadyForUse);
        Assert.True(dagger.ItemSprite.gameObject.activeSelf);
        Token target = scene.TokenAt(4, 4);

        Drag(dagger, target);
        // While hovering, before release, the target is the only piece in TokensAfetados and its
        // highlight is on.
        Assert.Equal(new[] { target }, LevelPowerUpBar.instance.TokensAfetados);
        Assert.True(target.FocoPoderTop.activeSelf);
        Release(dagger);
        // Only the target is removed; the paint keeps the falls from adding chance runs.
        Assert.Equal(new[] { target }, Settle(scene, 3f, target));
        Assert.False(dagger.ReadyForUse);
        // After use the gauge holds at least 1 and at most 49, so it is neither empty nor full on
        // Casual, which needs 50.
        Assert.InRange(dagger.PowerUpSave.Tokens, 1, 49);
        // The icon is back under its slot.
        Assert.Same(dagger.transform, dagger.ItemSpriteRect.parent);
        Assert.Null(LevelPowerUpBar.instance.ActivePowerUp);
        AssertClean();
    }

    // The cells are "col,row"; gone are the pieces removed, freed those left on the board unheld.
    [Theory]
    [InlineData(3, LevelPowerUps.Dagger, 1, "4,4", "4,4", "")]
    [InlineData(3, LevelPowerUps.Dagger, 2, "4,4", "3,4 4,4 5,4", "")]
    [InlineData(3, LevelPowerUps.Dagger, 3, "4,4", "3,4 4,4 5,4 4,3 4,5", "")]
    [InlineData(7, LevelPowerUps.Shears, 1, "1,6", "1,6", "")]
    [InlineData(7, LevelPowerUps.Shears, 1, "3,3", "", "3,3")]
    [InlineData(12, LevelPowerUps.Hammer, 1, "1,6", "1,6", "")]
    [InlineData(12, LevelPowerUps.Hammer, 1, "3,6", "3,6", "")]
    [InlineData(12, LevelPowerUps.Hammer, 2, "4,6", "3,6 4,6", "")]
    public void EachPowerUpActsOnTheTargetsItsLevelReaches(int level, LevelPowerUps kind, int powerLevel, string at,
                                                           string gone, string freed)
    {
        LevelScene scene = Play(level);
        LevelPowerUp slot = LevelPowerUpBar.instance.GetPowerUp(kind);
        // The power level is written straight into the save before the drag.
        slot.PowerUpSave.Level = powerLevel;
        // Pieces are keyed by the cell they started on, so a removed piece is still found by that
        // cell even after the pool reuses it as a refill.
        var pieces = scene.Board.TokenList.ToDictionary(t => (t.Anexadoem.Coluna, t.Anexadoem.Linha));
        (int x, int y) p = Cells(at)[0];

        Drag(slot, scene.TokenAt(p.x, p.y));
        Release(slot);
        Token[] removed = Settle(scene, 6f, pieces.Values.ToArray());

        // Both sides are sorted, so only the set of cells matters and not the order of removal.
        // For example, dagger level 2 on 4,4 removes 3,4, 4,4 and 5,4.
        Assert.Equal(Cells(gone).OrderBy(c => c), pieces.Keys.Where(c => removed.Contains(pieces[c])).OrderBy(c => c));
        // Each freed cell must hold its piece with no obstacle left on it.
        foreach ((int x, int y) c in Cells(freed))
            Assert.Equal(TabObstacle.None, pieces[c].PresoPattern);
        Assert.Same(slot.transform, slot.ItemSpriteRect.parent);
        Assert.False(slot.ReadyForUse);
        // The UI block count must be back to zero or below once the power-up has acted.
        Assert.True(Main.main.BlockedUITickCount <= 0);
        AssertClean();
    }

    [Fact]
    public void APowerUpReleasedOverAPieceItDoesNotTakeMarksNothingAndStaysFull()
    {
        LevelScene scene = Play(12);
        LevelPowerUp hammer = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Hammer);
        Token plain = scene.TokenAt(4, 4);

        Drag(hammer, plain);
        // The hammer marks nothing over a plain piece and shows the piece's NotValid sign.
        Assert.Empty(LevelPowerUpBar.instance.TokensAfetados);
        Assert.True(plain.NotValid.activeSelf);
        Release(hammer);
        Settle(scene, 1.5f);
        // After the release, the plain piece is still spawned and the hammer's gauge is still
        // full.
        Assert.True(scene.Pool.IsSpawned(plain.transform));
        Assert.True(hammer.ReadyForUse);
        Assert.Same(hammer.transform, hammer.ItemSpriteRect.parent);
        AssertClean();
    }

    [Theory]
    [InlineData(Difficulty.Casual, 50, "89%")]
    [InlineData(Difficulty.Expert, 100, "92%")]
    public void PlainPiecesRemovedFillOnlyTheUnlockedGaugesUpToTokensToUnlock(Difficulty difficulty, int needed, string shown)
    {
        LevelScene scene = Play(3, difficulty);
        LevelPowerUp dagger = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Dagger);
        LevelPowerUp shears = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Shears);
        Assert.Equal(needed, dagger.TokensToUnlock);
        // The gauge is set three pieces short of full: 47 of 50 on Casual, or 97 of 100 on Expert.
        dagger.PowerUpSave.Tokens = needed - 3;
        Settle(scene, 0.5f);
        Assert.False(dagger.ReadyForUse);
        Assert.Equal(shown, dagger.PorcentFillLabel.text);
        Drag(dagger, scene.TokenAt(4, 4));
        // A gauge that is not full cannot be picked up, so ActivePowerUp stays null.
        Assert.Null(LevelPowerUpBar.instance.ActivePowerUp);

        // A run of three, left to the board's own match check.
        Token[] run = Cells("4,5 5,5 6,5").Select(c => scene.TokenAt(c.x, c.y)).ToArray();
        foreach (Token t in run)
            t.TrocaTipo("token4");
        // Up to 30 frames are run until one of them is Blocked, which shows the board has taken
        // the match.
        for (int i = 0; i < 30 && !run.Any(t => t.Blocked); i++)
            FrameLoop.Frame();
        Settle(scene, 1.5f);
        // The three pieces fill the gauge exactly: 47 + 3 = 50 on Casual.
        Assert.Equal(needed, dagger.PowerUpSave.Tokens);
        Assert.True(dagger.ReadyForUse);
        // The shears are still locked at level 3 and gain nothing from the same run.
        Assert.Equal(0, shears.PowerUpSave.Tokens);
        Assert.False(shears.PowerUpSave.Unlocked);
        Assert.False(shears.ItemSprite.gameObject.activeSelf);
        Assert.False(shears.btUpgrade.activeSelf);
        AssertClean();
    }

    [Theory]
    [InlineData(3, LevelPowerUps.Dagger)]
    [InlineData(7, LevelPowerUps.Shears)]
    [InlineData(12, LevelPowerUps.Hammer)]
    [InlineData(15, null)]
    public void EachPowerUpUnlocksOnItsLevel_NoneOfTheLaterOnesWithinTheDemo(int level, LevelPowerUps? unlocked)
    {
        Play(level);
        foreach (LevelPowerUp slot in LevelPowerUpBar.instance.LevelPowerUpList)
        {
            // A null expected kind matches no slot, so at level 15 every slot must be locked.
            bool expected = slot.PowerUp == unlocked;
            Assert.Equal(expected, slot.PowerUpSave.Unlocked);
            Assert.Equal(expected, slot.ReadyForUse);
            Assert.Equal(expected, slot.btUpgrade.activeSelf);
        }
        Assert.Equal(unlocked == null ? 0 : 1, Main.main.Player.SaveData.PowerUp.Count(p => p.Unlocked));
        AssertClean();
    }

    [Fact]
    public void WhirlwindPressedWhenFullShufflesTheBoardOnceItIsIdleAndEmptiesItsGauge()
    {
        LevelScene scene = Play(15);
        // As a player past level 16 has it.
        Main.main.Player.GetPowerUpSave(LevelPowerUps.Whirlwind).Unlock();
        LevelPowerUp whirlwind = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Whirlwind);
        Settle(scene, 0.5f);
        // Each piece is mapped to the cell it sits on before the shuffle.
        var placed = scene.Board.TokenList.ToDictionary(t => t, t => t.Anexadoem);

        // Starting a drag does not pick up Whirlwind.
        whirlwind.OnBeginDrag(new PointerEventData(EventSystem.current));
        Assert.Null(LevelPowerUpBar.instance.ActivePowerUp);
        whirlwind.OnPointerDown(new PointerEventData(EventSystem.current));
        // A press empties the gauge at once, before the shuffle runs.
        Assert.Equal(0, whirlwind.PowerUpSave.Tokens);
        FrameLoop.RunFor(4f);
        Assert.False(whirlwind.ReadyForUse);
        // Level I leaves half of the pieces out of the shuffle.
        Assert.InRange(placed.Count(p => p.Key.Anexadoem != p.Value), placed.Count * 2 / 5, placed.Count * 3 / 5);
        AssertClean();
    }

    [Fact]
    public void UpgradeShowsTheNextLevelAndPrice_BuyingSpendsRaisesAndFills_ShortOfCoinsWarns_AtIIIItHides()
    {
        LevelScene scene = Play(5);
        PlayerSaveData player = scene.Player();
        PowerUpSave save = Main.main.Player.GetPowerUpSave(LevelPowerUps.Dagger);
        save.Unlock();
        // The gauge is emptied so the fill that comes with buying can be seen.
        save.Tokens = 0;
        LevelPowerUp dagger = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Dagger);
        PowerUpUpgrade form = scene.Interface.formUpgradePowerUp;
        Settle(scene, 0.5f);
        Assert.Equal("I", dagger.labelLevel.text);

        player.Coin = 2000;
        Click(dagger, "btUpgrade");
        Assert.Equal(new[] { form.GetComponent<Dialog>() }, Dialogs.Modals);
        // The form shows the next level, II, and its price of 1500.
        Assert.Equal("II", form.labelCurrentLevel.text);
        Assert.Equal("1500", form.labelPrice.text);
        Assert.Same(dagger.Sprite, form.Image.sprite);
        Settle(scene, 0.6f);
        Click(form, "btBuy");
        // 2000 - 1500 = 500 left.
        Assert.Equal(500, player.Coin);
        Assert.Equal(2, save.Level);
        Assert.Equal("II", dagger.labelLevel.text);
        Assert.Empty(Dialogs.Modals);
        // A single coin-use pop-up shows -1500.
        Assert.Equal("-1500", Assert.Single(Object.FindObjectsOfType<CoinUse>()).label.text);
        Settle(scene, 1f);
        // Buying fills the gauge: after a second it is ready, though it held 0 tokens.
        Assert.True(dagger.ReadyForUse);

        Click(dagger, "btUpgrade");
        Assert.Equal("III", form.labelCurrentLevel.text);
        // Level III also costs 1500.
        Assert.Equal("1500", form.labelPrice.text);
        Settle(scene, 0.6f);
        Click(form, "btBuy");
        // 500 is short of 1500: nothing is spent, the level stays 2, the warning shows and the
        // form stays open.
        Assert.Equal(500, player.Coin);
        Assert.Equal(2, save.Level);
        Assert.True(form.NeedMoreCoins.gameObject.activeSelf);
        Assert.Equal(new[] { form.GetComponent<Dialog>() }, Dialogs.Modals);
        Settle(scene, 2f);

        // Exactly 1500 is enough, and it leaves 0 coins.
        player.Coin = 1500;
        Click(form, "btBuy");
        Assert.Equal(0, player.Coin);
        Assert.Equal(3, save.Level);
        Settle(scene, 0.1f);
        Assert.Equal("III", dagger.labelLevel.text);
        // At level III the upgrade button is hidden.
        Assert.False(dagger.btUpgrade.activeSelf);
        AssertClean();
    }

    // ---- Play ----

    /// <summary>Starts the level with help off and lets it fill and settle 1 s into play.</summary>
    private static LevelScene Play(int level, Difficulty difficulty = Difficulty.Casual)
    {
        LevelScene scene = Load(level, difficulty);
        // Up to 600 frames are run while the board fills, painting blocked pieces too, until the
        // interface reports play.
        for (int i = 0; i < 600 && !scene.Interface.Playing; i++)
        {
            Paint(scene, true);
            FrameLoop.Frame();
        }
        Settle(scene, 1f);
        return scene;
    }

    /// <summary>Token1-3 by (col + 2 row) % 3 on every plain piece not on its way out.</summary>
    private static void Paint(LevelScene scene, bool blocked = false)
    {
        // For example, 4,4 gives (4 + 8) % 3 + 1 = token1, 5,4 gives token2 and 4,5 gives token3.
        // One step along a row shifts the type by 1 and one step down a column by 2, so neighbours
        // in a line differ. Pieces held by an obstacle or dying are skipped, and blocked ones too
        // unless blocked is true.
        foreach (BoardTab tab in scene.Board.Tabs)
            if (tab.TemToken() && tab.Token.PresoPattern == TabObstacle.None && (blocked || !tab.Token.Blocked)
                && !tab.Token.Morrendo)
                tab.Token.TrocaTipo("token" + ((tab.Coluna + 2 * tab.Linha) % 3 + 1));
    }

    /// <summary>
    /// Runs the board, painting it each frame, and gives the watched pieces that were removed: seen
    /// dying or despawned at the end of a frame (the pool may hand a removed one out again as a
    /// refill).
    /// </summary>
    private static Token[] Settle(LevelScene scene, float seconds, params Token[] watched)
    {
        var removed = new System.Collections.Generic.List<Token>();
        // Frames are run in steps of FrameTime until the given seconds are covered.
        for (float t = 0; t < seconds; t += FrameLoop.FrameTime)
        {
            FrameLoop.Frame();
            // Each watched piece is counted once, at the first frame it is dying or out of the
            // pool.
            removed.AddRange(watched.Where(w => !removed.Contains(w) && (w.Morrendo || !scene.Pool.IsSpawned(w.transform))));
            // Painting comes after the check, so refills are recoloured before the next frame.
            Paint(scene);
        }
        return removed.ToArray();
    }

    /// <summary>The drag as the event system delivers it: picked up, moved over the piece.</summary>
    private static void Drag(LevelPowerUp slot, Token over)
    {
        // The pointer is placed at the piece's world position.
        var data = new PointerEventData(EventSystem.current) { position = over.transform.position };
        slot.OnPointerDown(data);
        slot.OnBeginDrag(data);
        // The hover is sent as a message; DontRequireReceiver means a piece with no handler raises
        // no error.
        over.gameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        FrameLoop.Frame();
        // OnDrag comes a frame after the hover, and one more frame follows it.
        slot.OnDrag(data);
        FrameLoop.Frame();
    }

    private static void Release(LevelPowerUp slot)
    {
        // The release carries fresh event data with no position.
        slot.OnEndDrag(new PointerEventData(EventSystem.current));
    }

    private static (int x, int y)[] Cells(string cells)
    {
        // "4,4 5,4" gives (4,4) and (5,4); an empty string gives an empty array, as the "" columns
        // of the theory need.
        return cells.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(s => s.Split(','))
                    .Select(p => (int.Parse(p[0]), int.Parse(p[1]))).ToArray();
    }
}
