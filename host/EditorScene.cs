/*
 * The "editor" scene as the engine would load it: the Board in editor mode with its cameras and
 * sprite lists, the level scene's "BoardItems" pool (its tab prefab with the editor's labels),
 * BoardEditor with its labels, panels and buttons, the tool buttons, the available-token toggles,
 * the rune palette (EditorRunes), the objectives panel (EditorLevelObjectives), the load and save
 * dialogs and the prefabs they load. Buttons are named "bt" and the handler they call; the tools
 * and the token toggles carry the scene's click triggers. Current is the scene last built.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Scenes;

public sealed class EditorScene
{
    /// <summary>The tool buttons, by the names SetOperation reads.</summary>
    private static readonly string[] Tools =
    {
        "btTab", "btGold", "btMetal", "btToken", "btLiana", "btRock", "btGrass", "btPowerUp1", "btPowerUp2a",
        "btPowerUp2b", "btPowerUp3", "btImp", "btThorn1", "btThorn2", "btIce", "btNoSpawn", "btEmpty"
    };

    /// <summary>The available-token toggles, named after the token sprites.</summary>
    private static readonly string[] TokenNames = { "token1", "token2", "token3", "token4", "token5", "token6", "token7" };

    public static EditorScene Current { get; private set; }

    public Board Board { get; private set; }
    public BoardEditor Editor { get; private set; }
    public EditorRunes Runes { get; private set; }
    /// <summary>The interface root: every button and the panels are its children.</summary>
    public Transform Interface { get; private set; }

    /// <summary>Builds the scene's objects as the engine loads "editor"; the Starts run in the frame of the load.</summary>
    public static void Build()
    {
        Current = new EditorScene();
        Current.BuildScene();
    }

    private void BuildScene()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new LevelScene().BuildPool();
        // The tab prefab is the level's, with the labels only the editor shows.
        BoardTab tab = Resources.Load<BoardTab>("BoardItems/Tab");
        tab.labelEmptyEditor = WorldLabel("labelEmptyEditor", tab.transform);
        tab.labelNoSpawnEditor = WorldLabel("labelNoSpawnEditor", tab.transform);
        for (int bk = 1; bk <= 12; bk++)
            Resources.Prefab("Prefabs/Backgrounds/bk" + bk);
        BuildLevelButton("btLoadLevel", b => b.LoadLevel);
        BuildLevelButton("btSaveLevel", b => b.SaveOk);

        Board = LevelScene.BuildBoard();
        Board.EditorMode = true;
        GameObject board = Board.gameObject;

        GameObject ui = Root("Editor", true);
        Interface = ui.transform;
        Editor = ui.AddComponent<BoardEditor>();
        Editor.Board = Board;
        Board.Editor = Editor;
        BuildLabels(Editor, Interface);
        BuildButtons(Editor, Interface);
        BuildAvailableTokens(Editor, Interface);
        Editor.formLoad = BuildLoad(Interface);
        Editor.formSave = BuildSave(Interface);
        Runes = BuildRunes(Interface, Board);
        BuildObjectives(Interface);

        foreach (GameObject go in new[] { board, ui })
            go.SetActive(true);
    }

    private static void BuildLabels(BoardEditor editor, Transform t)
    {
        editor.labelLevelSaved = Label("labelLevelSaved", t);
        editor.labelLevelName = Label("labelLevelName", t);
        editor.labelLevelCasualExpert = Label("labelLevelCasualExpert", t);
        editor.labelBackground = Label("labelBackground", t);
        editor.labelAvailableTokens = Label("labelAvailableTokens", t);
        editor.labelSize = Label("labelSize", t);
        editor.labelLevelItems = Label("labelLevelItems", t);
        editor.labelMaxLevelItems = Label("labelMaxLevelItems", t);
        editor.labelMovimentsLimitValue = Label("labelMovimentsLimitValue", t);
        editor.labelTimeLimitValue = Label("labelTimeLimitValue", t);
        editor.labelLevelGold = Label("labelLevelGold", t);
        editor.labelLevelMetal = Label("labelLevelMetal", t);
        editor.labelLevelLiana = Label("labelLevelLiana", t);
        editor.labelLevelRock = Label("labelLevelRock", t);
        editor.labelLevelThorn = Label("labelLevelThorn", t);
        editor.labelLevelGrass = Label("labelLevelGrass", t);
        editor.labelImp = Label("labelImp", t);
        editor.PanelStarsMoves = (RectTransform)Child("PanelStarsMoves", t, true).transform;
        editor.PanelStarsTime = (RectTransform)Child("PanelStarsTime", t, true).transform;
        editor.labelStarMoves = Label("labelStarMoves", t);
        editor.labelStarTime = Label("labelStarTime", t);
        editor.label1Star = Label("label1Star", editor.PanelStarsMoves);
        editor.label2Star = Label("label2Star", editor.PanelStarsMoves);
        editor.label3Star = Label("label3Star", editor.PanelStarsMoves);
        editor.label1StarTime = Label("label1StarTime", editor.PanelStarsTime);
        editor.label2StarTime = Label("label2StarTime", editor.PanelStarsTime);
        editor.label3StarTime = Label("label3StarTime", editor.PanelStarsTime);
        editor.cbAutoCalculate = Toggle("cbAutoCalculate", t, editor.AutoCalculateScore);
        editor.cbAutoCalculateTime = Toggle("cbAutoCalculateTime", t, editor.AutoCalculateScoreTime);
    }

    private static void BuildButtons(BoardEditor editor, Transform t)
    {
        foreach (UnityAction handler in new UnityAction[]
                 {
                     editor.EditorNew, editor.Save, editor.SaveAs, editor.Load, editor.NextLevel, editor.PriorLevel,
                     editor.Play, editor.NextBackground, editor.PriorBackground, editor.MoreMovimentsLimit,
                     editor.LessMoviments, editor.MoreTime, editor.LessTime, editor.EditTime, editor.MoreLevelGold,
                     editor.LessLevelGold, editor.ShuffleTokens, editor.ShowHideAvailableTokens, editor.MoreRunes,
                     editor.LessRunes, editor.ShowStarsMoves, editor.ShowStarsTime,
                     editor.Plus1Star, editor.Plus2Star, editor.Plus3Star, editor.Minus1Star, editor.Minus2Star,
                     editor.Minus3Star, editor.Plus1StarTime, editor.Plus2StarTime, editor.Plus3StarTime,
                     editor.Minus1StarTime, editor.Minus2StarTime, editor.Minus3StarTime
                 })
            Button("bt" + handler.Method.Name, t, handler);
        editor.btNew = t.Find("btEditorNew").gameObject;
        editor.btSave = t.Find("btSave").gameObject;
        editor.btNext = t.Find("btNextLevel").gameObject;
        editor.btPrior = t.Find("btPriorLevel").gameObject;

        // Each tool's trigger hands the click's pointer event, with the pressed button, to SetOperation.
        foreach (string tool in Tools)
        {
            Button button = Child(tool, t, true).AddComponent<Button>();
            button.onClick.AddListener(() =>
                editor.SetOperation(new PointerEventData(EventSystem.current) { pointerPress = button.gameObject }));
        }
    }

    private static void BuildAvailableTokens(BoardEditor editor, Transform t)
    {
        editor.AvailableTokens = Child("AvailableTokens", t, true);
        editor.LevelTokens.TokenSprites = Sprites(TokenNames);
        Image[] slots = new Image[6];
        for (int i = 0; i < slots.Length; i++)
            slots[i] = Child("Token" + (i + 1), t, true).AddComponent<Image>();
        editor.LevelTokens.Token1 = slots[0];
        editor.LevelTokens.Token2 = slots[1];
        editor.LevelTokens.Token3 = slots[2];
        editor.LevelTokens.Token4 = slots[3];
        editor.LevelTokens.Token5 = slots[4];
        editor.LevelTokens.Token6 = slots[5];

        // A click flips the toggle, then the scene's click trigger calls SetAvailableTokens. It is
        // not on the toggles' value change, which LoadAvailableTokens and ShuffleTokens make from
        // code.
        for (int i = 0; i < TokenNames.Length; i++)
        {
            GameObject go = Child(TokenNames[i], editor.AvailableTokens.transform, true);
            Toggle toggle = go.AddComponent<Toggle>();
            toggle.isOn = i < 5;
            go.AddComponent<Button>().onClick.AddListener(() =>
            {
                toggle.isOn = !toggle.isOn;
                editor.SetAvailableTokens();
            });
        }
    }

    /// <summary>The load dialog: the Casual and the Expert lists and the button bases.</summary>
    private static Dialog BuildLoad(Transform parent)
    {
        Dialog dialog = Form("formLoad", parent);
        var list = dialog.gameObject.AddComponent<EditorLoadLevel>();
        list.Buttons = (RectTransform)Child("Buttons", dialog.transform, true).transform;
        list.ButtonsExpert = (RectTransform)Child("ButtonsExpert", dialog.transform, true).transform;
        list.base_blue = Sprites("base_blue")[0];
        list.base_yellow = Sprites("base_yellow")[0];
        list.base_black = Sprites("base_black")[0];
        return dialog;
    }

    /// <summary>The save dialog, laid out as the load dialog.</summary>
    private static Dialog BuildSave(Transform parent)
    {
        Dialog dialog = Form("formSave", parent);
        var list = dialog.gameObject.AddComponent<EditorSaveLevel>();
        list.Buttons = (RectTransform)Child("Buttons", dialog.transform, true).transform;
        list.ButtonsExpert = (RectTransform)Child("ButtonsExpert", dialog.transform, true).transform;
        list.base_blue = Sprites("base_blue")[0];
        list.base_yellow = Sprites("base_yellow")[0];
        list.base_black = Sprites("base_black")[0];
        return dialog;
    }

    /// <summary>A level button prefab: its number's label, and its click on ButtonSaveLoad.</summary>
    private static void BuildLevelButton(string name, Func<ButtonSaveLoad, UnityAction> handler)
    {
        GameObject prefab = Resources.Prefab("Prefabs/" + name);
        prefab.AddComponent<RectTransform>();
        Label("label", prefab.transform);
        prefab.AddComponent<Image>();
        ButtonSaveLoad bt = prefab.AddComponent<ButtonSaveLoad>();
        prefab.AddComponent<Button>().onClick.AddPersistentListener(handler(bt));
    }

    /// <summary>The rune palette and its item prefab: the rune's image and counts, plus and minus.</summary>
    private static EditorRunes BuildRunes(Transform parent, Board board)
    {
        GameObject prefab = Resources.Prefab("Prefabs/btLevelItem");
        prefab.AddComponent<RectTransform>();
        var item = prefab.AddComponent<EditorLevelItem>();
        item.Image = Child("Image", prefab.transform, true).AddComponent<Image>();
        item.labelLevel = Label("labelLevel", prefab.transform);
        item.labelToAppear = Label("labelToAppear", prefab.transform);
        item.labelName = Label("labelName", prefab.transform);
        // The toggle joins the palette's group; the click picks the rune.
        prefab.AddComponent<Toggle>();
        prefab.AddComponent<Button>().onClick.AddPersistentListener(item.Click);
        Button("btPlus", prefab.transform, item.Plus);
        Button("btMinus", prefab.transform, item.Minus);

        var runes = Child("EditorRunes", parent, true).AddComponent<EditorRunes>();
        runes.Prefab = prefab;
        runes.Content = (RectTransform)Child("Content", runes.transform, true).transform;
        runes.ToggleGroup = runes.Content.gameObject.AddComponent<ToggleGroup>();
        runes.Sprites = board.RuneSprites;
        Button("btShowRunes", parent, runes.Show);
        Button("btHideRunes", parent, runes.Hide);
        return runes;
    }

    /// <summary>The objectives panel: one widget per objective kind, with its label, plus and minus.</summary>
    private static void BuildObjectives(Transform parent)
    {
        GameObject panel = Child("EditorLevelObjectives", parent, true);
        panel.AddComponent<Dialog>();
        var objectives = panel.AddComponent<EditorLevelObjectives>();
        var kinds = (BoardObjectiveType[])Enum.GetValues(typeof(BoardObjectiveType));
        objectives.Objectives = new GameObject[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject go = Child("Objective" + kinds[i], panel.transform, true);
            go.AddComponent<Image>();
            var widget = go.AddComponent<EditorBoardObjective>();
            widget.ObjectiveType = kinds[i];
            widget.label = Label("label", go.transform);
            Button("btPlus", go.transform, widget.Plus);
            Button("btMinus", go.transform, widget.Minus);
            objectives.Objectives[i] = go;
        }
        Button("btClose", panel.transform, objectives.Close);
    }
}
