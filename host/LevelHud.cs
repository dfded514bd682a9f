/*
 * The level scene's interface past the board, as the scene holds it: the HUD buttons wired to
 * LevelInterface's handlers, the level menu, the limit dialogs with their buy and map buttons, the
 * power-up bar with one slot per power-up and its upgrade dialog, the help dialog with its mask and
 * arrow, and the two bonus power-up help dialogs; and the pool prefabs these spawn. LevelScene
 * calls Build on the interface before it wakes and AddPrefabs on its pool.
 */
using DigitalRuby.ThunderAndLightning;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class LevelHud
{
    /// <summary>The power-ups of the bar, one slot each, in the bar's order.</summary>
    public static readonly LevelPowerUps[] PowerUps =
    {
        LevelPowerUps.Dagger, LevelPowerUps.Shears, LevelPowerUps.Hammer,
        LevelPowerUps.Whirlwind, LevelPowerUps.Dreamcatcher, LevelPowerUps.BlackHole
    };

    public static void Build(LevelInterface li, Transform t)
    {
        Button("btMenu", t, li.Menu);
        Button("btOptions", t, li.Options);
        Button("btQuitGame", t, li.QuitGame);
        Button("btTutorial", t, li.Tutorial);
        li.formMenu = BuildMenu(li, t);

        var moves = li.formNoMovesLeft.gameObject.AddComponent<formOutOfMoves>();
        BuyDialog(li, moves.gameObject, moves.Buy, out moves.btBuy, out moves.Coin, out moves.NeedMoreCoins);
        var time = li.formTimeOver.gameObject.AddComponent<formOutOfTime>();
        BuyDialog(li, time.gameObject, time.Buy, out time.btBuy, out time.Coin, out time.NeedMoreCoins);

        BuildPowerUpBar(t);
        li.formUpgradePowerUp = BuildUpgrade(t);
        li.formHelp = BuildHelp(t);
        li.HelpMask = (RectTransform)Child("HelpMask", t, true).transform;
        li.HelpMask.gameObject.AddComponent<ToJ.Mask>();
        li.HelpMask.gameObject.SetActive(false);
        GameObject arrow = Child("ArrowHelp", t, true);
        arrow.SetActive(false);
        arrow.AddComponent<Image>();
        li.ArrowHelp = arrow.AddComponent<ArrowHelp>();
        li.formHelpBonusPowerUpCasual = BonusHelp("formHelpBonusPowerUpCasual", t);
        li.formHelpBonusPowerUpExpert = BonusHelp("formHelpBonusPowerUpExpert", t);
    }

    private static Dialog BuildMenu(LevelInterface li, Transform parent)
    {
        Dialog dialog = Form("formMenu", parent);
        Transform t = dialog.transform;
        var menu = dialog.gameObject.AddComponent<formMenu>();
        Button("btResume", t, dialog.CloseDialog);
        Button("btOptions", t, menu.Options);
        Button("btRestartLevel", t, li.RestartLevel);
        Button("btMap", t, li.Map);
        Button("btMainMenu", t, li.MainMenu);
        return dialog;
    }

    /// <summary>A limit dialog: its buy button first (the one it disables), then the way back to the map.</summary>
    private static void BuyDialog(LevelInterface li, GameObject form, UnityEngine.Events.UnityAction buy,
                                  out RectTransform btBuy, out RectTransform coin, out RectTransform needMoreCoins)
    {
        Transform t = form.transform;
        btBuy = (RectTransform)Button("btBuy", t, buy).transform;
        coin = (RectTransform)Child("Coin", btBuy, true).transform;
        Button("btMap", t, li.BackToMap);
        needMoreCoins = (RectTransform)Child("NeedMoreCoins", t, true).transform;
        needMoreCoins.gameObject.SetActive(false);
    }

    private static void BuildPowerUpBar(Transform parent)
    {
        GameObject go = Child("LevelPowerUpBar", parent, true);
        var bar = go.AddComponent<LevelPowerUpBar>();
        bar.Help = Child("Help", go.transform, true).AddComponent<CanvasGroup>();
        bar.HelpDescription = Label("HelpDescription", bar.Help.transform);
        foreach (LevelPowerUps kind in PowerUps)
            bar.LevelPowerUpList.Add(PowerUpSlot(kind, go.transform, (RectTransform)parent));
    }

    private static LevelPowerUp PowerUpSlot(LevelPowerUps kind, Transform parent, RectTransform canvas)
    {
        GameObject go = Child("PowerUp_" + kind, parent, true);
        Transform t = go.transform;
        var slot = go.AddComponent<LevelPowerUp>();
        slot.PowerUp = kind;
        slot.GameCanvas = canvas;
        slot.Sprite = Sprites("powerup_" + kind.ToString().ToLower())[0];
        slot.PowerFill = Child("PowerFill", t, true).AddComponent<Image>();
        slot.PowerGlow = Child("PowerGlow", t, true).AddComponent<Image>();
        slot.GlowHalo = (RectTransform)Child("GlowHalo", t, true).transform;
        slot.ItemSprite = Child("ItemSprite", t, true).AddComponent<Image>();
        slot.ItemSpriteRect = (RectTransform)slot.ItemSprite.transform;
        slot.labelLevel = Label("labelLevel", Child("Level", t, true).transform);
        slot.PorcentFillLabel = Label("PorcentFillLabel", t);
        slot.btUpgrade = Button("btUpgrade", t, slot.Upgrade).gameObject;
        return slot;
    }

    private static PowerUpUpgrade BuildUpgrade(Transform parent)
    {
        Dialog dialog = Form("formUpgradePowerUp", parent);
        Transform t = dialog.transform;
        var form = dialog.gameObject.AddComponent<PowerUpUpgrade>();
        form.btBuy = (RectTransform)Button("btBuy", t, form.Buy).transform;
        form.Coin = (RectTransform)Child("Coin", form.btBuy, true).transform;
        Button("btClose", t, dialog.CloseDialog);
        form.Image = Child("Image", t, true).AddComponent<Image>();
        form.labelCurrentLevel = Label("labelCurrentLevel", t);
        form.labelDescription = Label("labelDescription", t);
        form.labelLevel = Label("labelLevel", t);
        form.labelPrice = Label("labelPrice", t);
        form.labelTitle = Label("labelTitle", t);
        form.NeedMoreCoins = (RectTransform)Child("NeedMoreCoins", t, true).transform;
        form.NeedMoreCoins.gameObject.SetActive(false);
        form.Raio = Child("Raio", t).AddComponent<LightningBoltShapeSphereScript>();
        return form;
    }

    /// <summary>
    /// The help dialog: a click on it closes the step; the first step instead offers the skip
    /// panel, which goes on or turns help off.
    /// </summary>
    private static formHelp BuildHelp(Transform parent)
    {
        Dialog dialog = Form("formHelp", parent);
        Transform t = dialog.transform;
        dialog.gameObject.AddComponent<CanvasGroup>();
        var help = dialog.gameObject.AddComponent<formHelp>();
        dialog.gameObject.AddComponent<Button>().onClick.AddPersistentListener(help.CloseHelp);
        help.labelHelp = Label("labelHelp", t);
        help.Char2 = (RectTransform)Child("Char2", t, true).transform;
        help.ShowHelp = Toggle("ShowHelp", t);
        help.formSkip = (RectTransform)Child("formSkip", t, true).transform;
        Button("btContinue", help.formSkip, help.CloseHelp);
        Button("btSkip", help.formSkip, help.DisableTutorial);
        return help;
    }

    private static Dialog BonusHelp(string name, Transform parent)
    {
        Dialog dialog = Form(name, parent);
        dialog.gameObject.AddComponent<HelpBonusPowerUp>();
        Button("btClose", dialog.transform, dialog.CloseDialog);
        return dialog;
    }

    /// <summary>The prefabs the interface spawns from the board's pool.</summary>
    public static void AddPrefabs(SpawnPool pool)
    {
        Transform coin = Resources.Prefab("BoardItems/prefab_coinuse").transform;
        coin.gameObject.AddComponent<CoinUse>().label = WorldLabel("label", coin);
        pool.AddPrefab(coin);

        Transform hole = Resources.Prefab("BoardItems/BlackHole").transform;
        hole.gameObject.AddComponent<SpriteRenderer>();
        pool.AddPrefab(hole);
        pool.AddPrefab(Resources.Prefab("BoardItems/Blood").transform);
    }
}
