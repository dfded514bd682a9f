/*
 * The "level" scene as the engine would load it: its objects built blank, with the components and
 * inspector fields the code reads: the Board with its cameras and sprite lists (placeholder
 * sprites named as the code asks), Level, the interface with its dialogs, the objectives panel,
 * the star bar and the moves label (the rest of the interface is LevelHud's), and the "BoardItems"
 * pool with every prefab the board spawns.
 * Current is the scene last built.
 */
using System.Collections.Generic;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Builds the objects of the "level" scene and keeps them for other code to read. Build makes a new
/// LevelScene, stores it in Current, and runs BuildScene. BuildScene creates the "BoardItems" pool
/// and the prefab assets first, then the Board, the interface root with its panels, and Level.
/// Nothing runs until the last loop activates these objects in order. EditorScene reuses BuildPool
/// on its own instance, which never sets Current, and BuildBoard, which it marks as editor mode
/// before activating. The properties are set only by these builders and stay null until BuildScene
/// runs.
/// </summary>
public sealed class LevelScene
{
    /// <summary>The names Board.getTokenSprite is asked for on the level's path.</summary>
    public static readonly string[] TokenSpriteNames =
    {
        "token1", "token2", "token3", "token4", "token5", "token6", "token7",
        "rock_01", "rock_02", "metal", "metal_01", "metal_02", "metal_03", "grass", "skull",
        "ice_obs_01", "ice_obs_02", "liana", "thorn_01", "thorn_02", "golden_tile-coin",
        "onboard_powerup_01", "onboard_powerup_01_empty", "onboard_powerup_02a", "onboard_powerup_02b",
        "onboard_powerup_03"
    };

    /// <summary>
    /// The order here is the order of Board.RuneSprites. EditorScene passes that same array to
    /// EditorRunes.Sprites.
    /// </summary>
    public static readonly string[] RuneSpriteNames = { "rune01", "rune02", "rune03" };

    /// <summary>The backgrounds the shipped levels name (Info.Background).</summary>
    public static readonly int[] Backgrounds = { 1, 2 };

    /// <summary>
    /// Replaced on every Build. The LevelScene that EditorScene creates only to build the pool
    /// never becomes Current, so Current still refers to the last level build.
    /// </summary>
    public static LevelScene Current { get; private set; }

    public Board Board { get; private set; }
    public Level Level { get; private set; }
    public LevelInterface Interface { get; private set; }
    public LevelObjectives Objectives { get; private set; }
    public LevelScore Score { get; private set; }
    public LevelMovesTime MovesTime { get; private set; }
    /// <summary>
    /// Set by BuildPool, so it is set for every instance that builds the pool, including
    /// EditorScene's.
    /// </summary>
    public SpawnPool Pool { get; private set; }

    // ---- The scene ----

    /// <summary>Builds the scene's objects as the engine loads "level"; Level.Start runs in the frame of the load.</summary>
    public static void Build()
    {
        Current = new LevelScene();
        Current.BuildScene();
    }

    private void BuildScene()
    {
        // Each build makes its own EventSystem, which Unity's UI needs to deliver clicks to the
        // buttons wired below.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The pool and the asset prefabs are created before any scene object, so they exist before
        // the Board and Level are activated.
        BuildPool();
        // Only the backgrounds in Backgrounds are created here (bk1 and bk2), while the editor
        // creates bk1 to bk12.
        foreach (int bk in Backgrounds)
            Resources.Prefab("Prefabs/Backgrounds/bk" + bk);
        BuildObjectivePrefab();

        Board = BuildBoard();
        GameObject board = Board.gameObject;

        GameObject ui = Root("Interface", true);
        Interface = BuildInterface(ui);
        Objectives = BuildObjectives(ui.transform);
        Score = BuildScore(ui.transform);
        MovesTime = BuildMovesTime(ui.transform);

        GameObject level = Root("Level");
        Level = level.AddComponent<Level>();
        // The button sits under the interface root, not under Level, but its click goes to
        // Level.BackToEditor.
        Level.btBackToEditor = Button("btBackToEditor", ui.transform, Level.BackToEditor).gameObject;
        // BuildLevelCompleted added this component and left btContinue as a bare GameObject. The
        // Button is added here because only now does a Level exist to receive the click.
        formLevelCompleted completed = Interface.formLevelCompleted.GetComponent<formLevelCompleted>();
        completed.btContinue.AddComponent<Button>().onClick.AddPersistentListener(Level.BackToEditor);

        // Activated in this order, so Board.Start (which clears its lists) runs before Level.Start
        // fills the board.
        foreach (GameObject go in new[] { board, ui, level })
            go.SetActive(true);
    }

    /// <summary>The Board, built inactive, with its cameras and sprite lists.</summary>
    internal static Board BuildBoard()
    {
        // Callers set fields on the Board before activating this object, as BuildScene does and as
        // EditorScene does with EditorMode.
        GameObject go = Root("Board");
        Board board = go.AddComponent<Board>();
        board.BoardCamera = Child("BoardCamera", go.transform).AddComponent<Camera>();
        board.CameraBackground = Child("CameraBackground", go.transform).AddComponent<Camera>();
        // Sprites keeps the order of TokenSpriteNames, so each index in TokenSprites matches the
        // name at the same index.
        board.TokenSprites = Sprites(TokenSpriteNames);
        board.RuneSprites = Sprites(RuneSpriteNames);
        // Two level sprites, in this order: "tile1", then "tab_grid".
        board.LevelSprites = Sprites("tile1", "tab_grid");
        return board;
    }

    private LevelInterface BuildInterface(GameObject ui)
    {
        var li = ui.AddComponent<LevelInterface>();
        Transform t = ui.transform;
        li.CameraInterface = Child("CameraInterface", t).AddComponent<Camera>();
        li.labelLevel = Label("labelLevel", t);
        li.labelCoin = Label("labelCoin", t);
        // The score label is an AnimatedValue whose text is a TextMeshProUGUI on the same object.
        li.labelScore = Child("labelScore", t, true).AddComponent<AnimatedValue>();
        li.labelScore.label = li.labelScore.gameObject.AddComponent<TextMeshProUGUI>();
        li.labelNoValidMoves = Label("labelNoValidMoves", t);
        // Hidden when the scene starts.
        li.labelNoValidMoves.gameObject.SetActive(false);
        li.LevelStartText = Label("LevelStartText", t);
        li.LevelStartImage = Child("LevelStartImage", t, true).AddComponent<Image>();
        li.BagPosition = (RectTransform)Child("BagPosition", t, true).transform;

        GameObject arrow = Child("HintArrow", t);
        // The arrow starts hidden and is deactivated before its components are added.
        arrow.SetActive(false);
        li.HintArrow = arrow.AddComponent<HintArrow>();
        li.HintArrow.Arrow = arrow.AddComponent<SpriteRenderer>();

        li.formLevelCompleted = BuildLevelCompleted(t);
        // formNoMovesLeft and formTimeOver are plain forms here. LevelHud.Build adds
        // formOutOfMoves and formOutOfTime to them, so both must be assigned before that call.
        li.formNoMovesLeft = Form("formNoMovesLeft", t);
        li.formTimeOver = Form("formTimeOver", t);
        LevelHud.Build(li, t);
        return li;
    }

    private static Dialog BuildLevelCompleted(Transform parent)
    {
        Dialog dialog = Form("formLevelCompleted", parent);
        Transform t = dialog.transform;
        var form = dialog.gameObject.AddComponent<formLevelCompleted>();
        form.btContinue = Child("btContinue", t, true);
        form.Star1 = Star("Star1", t);
        form.Star2 = Star("Star2", t);
        form.Star3 = Star("Star3", t);
        form.labelScore = Label("labelScore", t);
        form.labelTitle = Label("labelTitle", t);
        form.lbMoviments = Label("lbMoviments", t);
        form.lbTime = Label("lbTime", t);
        form.lbRemainingMovements = Label("lbRemainingMovements", Child("RemainingMovements", t, true).transform);
        form.lbRemainingTime = Label("lbRemainingTime", Child("RemainingTime", t, true).transform);
        form.HorizontalLayoutGroup = Child("Objectives", t, true).AddComponent<HorizontalLayoutGroup>();
        // Four result slots, Objective0 to Objective3, each holding an image and a count label
        // under the layout group.
        form.Objectives = new ObjectiveCompleted[4];
        for (int i = 0; i < form.Objectives.Length; i++)
        {
            GameObject slot = Child("Objective" + i, form.HorizontalLayoutGroup.transform, true);
            var oc = slot.AddComponent<ObjectiveCompleted>();
            oc.spriteObjective = Child("spriteObjective", slot.transform, true).AddComponent<Image>();
            oc.labelQtde = Label("labelQtde", slot.transform);
            form.Objectives[i] = oc;
        }
        return dialog;
    }

    private static RectTransform Star(string name, Transform parent)
    {
        // Returns the inner transform of a two-level chain, for example "Star1Holder/Star1".
        // BuildScore relies on this when it reaches the holder through parent.
        return (RectTransform)Child(name, Child(name + "Holder", parent, true).transform, true).transform;
    }

    private LevelObjectives BuildObjectives(Transform parent)
    {
        var lo = Child("LevelObjectives", parent, true).AddComponent<LevelObjectives>();
        // The panel is an empty child. The code here adds nothing to it.
        lo.ObjectivesPanel = Child("ObjectivesPanel", lo.transform, true);
        return lo;
    }

    private static void BuildObjectivePrefab()
    {
        // Created as an asset under "Prefabs/", not in the pool. Its Completed child starts
        // hidden.
        GameObject prefab = Resources.Prefab("Prefabs/LevelObjective");
        GameObject icon = Child("ObjectiveSprite", prefab.transform, true);
        GameObject label = Child("label", prefab.transform, true);
        GameObject done = Child("Completed", prefab.transform, true);
        done.SetActive(false);
        var lo = prefab.AddComponent<LevelObjective>();
        lo.ObjectiveSprite = icon.AddComponent<Image>();
        lo.label = label.AddComponent<TextMeshProUGUI>();
        lo.Completed = done;
    }

    private LevelScore BuildScore(Transform parent)
    {
        var ls = Child("LevelScore", parent, true).AddComponent<LevelScore>();
        Transform t = ls.transform;
        ls.FillBar = Child("FillBar", t, true).AddComponent<Image>();
        ls.FillBarRectTransform = (RectTransform)ls.FillBar.transform;
        ls.FillBarCanvasGroup = ls.FillBar.gameObject.AddComponent<CanvasGroup>();
        ls.Halo = Child("Halo", t, true).AddComponent<Image>();
        ls.MovesHint = Child("MovesHint", t, true).AddComponent<CanvasGroup>();
        ls.Moves3Star = Label("Moves3Star", t);
        ls.Moves2Star = Label("Moves2Star", t);
        ls.Moves1Star = Label("Moves1Star", t);
        ls.Star3Image = Star("Star3Image", t);
        ls.Star2Image = Star("Star2Image", t);
        ls.Star1Image = Star("Star1Image", t);
        // The CanvasGroups go on the holders, for example Star3ImageHolder, not on the star
        // transforms themselves.
        foreach (RectTransform star in new[] { ls.Star3Image, ls.Star2Image, ls.Star1Image })
            star.parent.gameObject.AddComponent<CanvasGroup>();
        return ls;
    }

    private LevelMovesTime BuildMovesTime(Transform parent)
    {
        var lm = Child("LevelMovesTime", parent, true).AddComponent<LevelMovesTime>();
        lm.labelMovesTimeTitle = Label("labelMovesTimeTitle", lm.transform);
        lm.labelMovesTimeValue = Label("labelMovesTimeValue", lm.transform);
        return lm;
    }

    // ---- The pool and its prefabs ----

    /// <summary>
    /// Every prefab the level's path spawns from the pool, by name, each built blank with what
    /// the code takes from it (the plain effects carry nothing the code reads).
    /// </summary>
    internal void BuildPool()
    {
        // All of the prefabs below, and LevelHud's, are added to this one pool.
        Pool = PoolManager.Pools.Create("BoardItems");
        Pool.AddPrefab(TabPrefab());
        Pool.AddPrefab(TokenPrefab());
        Pool.AddPrefab(ScorePrefab());
        // Seven particle prefabs, token1_particle to token7_particle, one for each of the seven
        // token sprite names.
        for (int i = 1; i <= 7; i++)
            Pool.AddPrefab(Prefab("token" + i + "_particle"));
        foreach (string plain in new[]
                 {
                     "rock_break", "rock_break_small", "metal_smoke", "metal_fall", "grass_break",
                     "prefab_lianabreak", "prefab_thornbreak", "ice_smoke", "prefab_icebreak",
                     "ExplodePowerUp1", "ExplodePowerUp4", "BombParticleExplode"
                 })
            Pool.AddPrefab(Prefab(plain));

        // The coin bonus shows its amount through a world-space label on a child.
        Transform coin = Prefab("prefab_coinbonus");
        coin.gameObject.AddComponent<CoinBonus>().label = WorldLabel("label", coin);
        Pool.AddPrefab(coin);

        Transform gold = Prefab("GoldTokenFound");
        gold.gameObject.AddComponent<SpriteRenderer>();
        var found = gold.gameObject.AddComponent<GoldTokenFound>();
        // Each field takes the first sprite returned for its name.
        found.Gold = Sprites("gold")[0];
        found.Metal = Sprites("metal")[0];
        Pool.AddPrefab(gold);

        Transform rune = Prefab("RuneFound");
        rune.gameObject.AddComponent<SpriteRenderer>();
        rune.gameObject.AddComponent<RuneFound>();
        Pool.AddPrefab(rune);

        Transform eye = Prefab("ImpEye");
        eye.gameObject.AddComponent<ParticleSystem>();
        Pool.AddPrefab(eye);

        Transform furacao = Prefab("Furacao");
        // The particles go on a child and the sprite on the root, so the two sit on separate
        // objects.
        GameObject wind = Child("Particles", furacao);
        furacao.gameObject.AddComponent<SpriteRenderer>();
        wind.AddComponent<ParticleSystem>();
        Pool.AddPrefab(furacao);

        Transform bomb = Prefab("BombParticle");
        bomb.gameObject.AddComponent<ParticleSystem>();
        bomb.gameObject.AddComponent<BombParticle>();
        Pool.AddPrefab(bomb);

        Transform trail = Prefab("ExplodePowerUp1Trail");
        trail.gameObject.AddComponent<ExplodePowerUp01Trail>();
        Pool.AddPrefab(trail);
        // LevelHud adds the interface's prefabs last, to the same pool.
        LevelHud.AddPrefabs(Pool);
    }

    private static Transform TabPrefab()
    {
        Transform tab = Prefab("Tab");
        // The index of each name here matches the field it fills below, so a change in order must
        // be made in both places.
        string[] parts = { "border1", "border2", "border2DotsLeft", "border2DotsLeft2", "SpriteGold", "spriteFocused" };
        var renderers = new SpriteRenderer[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            renderers[i] = Child(parts[i], tab).AddComponent<SpriteRenderer>();
        var bt = tab.gameObject.AddComponent<BoardTab>();
        bt.TabSprite = tab.gameObject.AddComponent<SpriteRenderer>();
        // The collider on the tab root sits beside the BoardTab and its main sprite.
        tab.gameObject.AddComponent<Collider>();
        bt.border1Sprite = renderers[0];
        bt.border2Sprite = renderers[1];
        bt.border2DotsLeftSprite = renderers[2];
        bt.border2DotsLeftSprite2 = renderers[3];
        bt.SpriteTokenGold = renderers[4];
        bt.spriteFocused = renderers[5];
        return tab;
    }

    private static Transform TokenPrefab()
    {
        // The children are created first, and their components are then attached as Token's
        // fields.
        Transform token = Prefab("Token");
        GameObject rune = Child("runeSprite", token);
        GameObject particle = Child("RuneParticle", token);
        GameObject upLayer = Child("tokenSpriteUpLayer", token);
        GameObject obstacle = Child("Obstacle", token);
        GameObject foco = Child("FocoPoder", token);
        GameObject focoTop = Child("FocoPoderTop", token);
        GameObject notValid = Child("NotValid", token);
        token.gameObject.AddComponent<SpriteRenderer>();
        token.gameObject.AddComponent<Collider>();
        token.gameObject.AddComponent<TokenSelecionadoEffect>();
        var t = token.gameObject.AddComponent<Token>();
        t.runeSprite = rune.AddComponent<SpriteRenderer>();
        t.RuneParticle = particle.AddComponent<ParticleSystem>();
        t.tokenSpriteUpLayer = upLayer.AddComponent<SpriteRenderer>();
        t.Obstacle = obstacle.AddComponent<SpriteRenderer>();
        t.FocoPoder = foco;
        t.FocoPoderTop = focoTop;
        t.NotValid = notValid;
        return token;
    }

    private static Transform ScorePrefab()
    {
        Transform score = Prefab("prefab_score");
        var se = score.gameObject.AddComponent<ScoreEffect>();
        se.label = WorldLabel("label", score);
        se.labelMultiplier = WorldLabel("labelMultiplier", score);
        return score;
    }

    /// <summary>A prefab asset for the pool (not in the scene, no messages).</summary>
    private static Transform Prefab(string name)
    {
        // Every pool asset lives under "BoardItems/". For example, Prefab("Tab") creates
        // "BoardItems/Tab", which EditorScene then loads again to add its editor labels.
        return Resources.Prefab("BoardItems/" + name).transform;
    }
}
