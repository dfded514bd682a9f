/*
 * The level editor, with Main's Config.LevelEditor on as in a level-design build: opened from the
 * main menu into the "editor" scene that the host builds, painting, limits and stars, available
 * tokens, objectives and runes, save / load, next / prior and the play-test and back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest
{
    /// <summary>Runs frames until the named scene is active.</summary>
    /// <summary>
    /// Starts Main with the editor on and a player on the given level, shows the main menu and
    /// presses its LevelEditor button. A shipped level, if named, is first put in the save
    /// folder's levels/ as the player's level.
    /// </summary>
    static EditorScene Open(int level = 1, string shipped = null)
    {
        // The player's Level chooses which level the editor opens on, as the first test shows with
        // level 2.
        Main main = StartWithPlayer(player => player.Level = level);
        // The flag is set before the main menu scene loads, and the assertion below shows that the
        // LevelEditor button is then active.
        main.Config.LevelEditor = true;
        if (shipped != null)
        {
            // The levels/ folder may not exist yet in the fresh temporary home, so it is created
            // before the file is written.
            Directory.CreateDirectory(Path.GetDirectoryName(LevelFile(level)));
            // The shipped asset's bytes are copied unchanged under the player's level number. For
            // example, Open(2, "002") writes Levels/002 as levels/002.txt.
            File.WriteAllBytes(LevelFile(level), Resources.Load<TextAsset>("Levels/" + shipped).bytes);
        }
        SceneManager.LoadScene("mainmenu");
        // One frame lets the main menu scene start, so that MainMenu.instance is set before its
        // button is read.
        FrameLoop.Frame();
        Assert.True(MainMenu.instance.btLevelEditor.activeSelf);
        MainMenu.instance.btLevelEditor.GetComponent<Button>().onClick.Invoke();
        // RunUntil does not fail when time runs out. If the scene never switches, a later
        // assertion fails instead.
        RunUntil("editor");
        // One more frame runs the new scene once before EditorScene.Current is returned.
        FrameLoop.Frame();
        return EditorScene.Current;
    }

    static void Click(EditorScene scene, string button)
    {
        // The name can be a slash path under the interface, such as "AvailableTokens/token6",
        // because Transform.Find walks paths. The click is invoked directly, so no frame runs.
        Click(scene.Interface, button);
    }

    /// <summary>Save As: the level's button in the save dialog's Casual or Expert list.</summary>
    static void SaveAs(EditorScene scene, int level, bool expert = false)
    {
        // Save As opens the save dialog even for a board that already has a number.
        Click(scene, "btSaveAs");
        FrameLoop.Frame();
        // The buttons are named by the bare level number, so level 7 in the Expert list is
        // "ButtonsExpert/7".
        GameTest.Click(scene.Editor.formSave, (expert ? "ButtonsExpert/" : "Buttons/") + level);
        // A second of frames lets the dialog close after saving, as
        // SavingANewBoardAsksForItsNumber checks with Dialogs.Modals.
        FrameLoop.RunFor(1);
    }

    /// <summary>Clicks a button with a modifier key held.</summary>
    static void Click(EditorScene scene, string button, KeyCode held)
    {
        // The key is held only while the click runs, so the editor reads it synchronously. The
        // limit tests show the effect: Shift steps by 10, Alt by 100 and no key by 1.
        Input.SetKey(held, true);
        Click(scene, button);
        Input.SetKey(held, false);
    }

    /// <summary>A key typed in a frame, with the text it types.</summary>
    static void Type(KeyCode key, string text = "")
    {
        Input.SetKey(key, true);
        // The typed text and the key go down in the same frame, so code that reads either one sees
        // the keystroke.
        Input.inputString = text;
        FrameLoop.Frame();
        // Releasing the key with a frame after it keeps two typed keys from reading as one held
        // key.
        Input.SetKey(key, false);
        FrameLoop.Frame();
    }

    /// <summary>
    /// The pointer over a tab (the engine sends the mouse messages to its collider) holds a mouse
    /// button for a frame, then lets it go; a physics step follows.
    /// </summary>
    static void Press(BoardTab tab, int button)
    {
        // There is no real pointer, so the enter message is sent by hand before the button goes
        // down.
        tab.SendMessage("OnMouseEnter");
        // Mouse0 and Mouse1 are consecutive KeyCode values, so 0 is the left button and 1 is the
        // right.
        Input.SetKey(KeyCode.Mouse0 + button, true);
        FrameLoop.Frame();
        Input.SetKey(KeyCode.Mouse0 + button, false);
        // The short run after release lets the editor refresh its count and size labels before
        // they are checked.
        FrameLoop.RunFor(0.05f);
    }

    /// <summary>Picks a tool, then paints the tab with the left button and undoes it with the right.</summary>
    static void PaintAndUndo(EditorScene scene, string tool, BoardTab tab, System.Action painted, System.Action undone)
    {
        Click(scene, tool);
        // One frame lets the chosen tool take effect before the tab is pressed.
        FrameLoop.Frame();
        Press(tab, 0);
        painted();
        // The right button on the same tab undoes what the left one painted.
        Press(tab, 1);
        undone();
    }

    /// <summary>Each tab's state as a line: shown, gold, flags, its piece and what holds it.</summary>
    static string Tabs(Board board)
    {
        var lines = new System.Text.StringBuilder();
        foreach (BoardTab t in board.Tabs)
        {
            // GoldTile, NoSpawn and Emptyatstart are written even on a hidden tab, so hiding a tab
            // does not make two boards look alike.
            lines.Append(t.name + " " + t.Visible + " " + t.GoldTile + " " + t.NoSpawn + " " + t.Emptyatstart);
            // Unity's bool conversion of a Component is false for null or destroyed objects, so an
            // empty tab adds nothing more to its line.
            if (t.Token)
                lines.Append(" " + t.Token.Info.TipoToken + " " + t.Token.PresoPattern + " "
                             + (t.Token.PresoPattern == TabObstacle.None ? t.Token.tokenSprite.sprite.name : "")
                             + (t.Token.Info.TipoToken == TipoToken.Rune ? t.Token.runeSprite.sprite.name : ""));
            lines.AppendLine();
        }
        return lines.ToString();
    }

    /// <summary>The Casual level's file in the save folder's levels/.</summary>
    static string LevelFile(int level)
    {
        // The number is padded to three digits, so level 7 is 007.txt. Only the Casual path is
        // built here.
        return Path.Combine(Main.main.SaveFolder, "levels", level.ToString("000") + ".txt");
    }

    [Fact]
    public void TheMainMenuOpensTheEditorOnThePlayersLevel()
    {
        // The shipped level 002 becomes the player's level 2, so every label below comes from that
        // file.
        EditorScene scene = Open(2, "002");
        // The short run lets the editor's labels show the loaded board.
        FrameLoop.RunFor(0.05f);

        Assert.True(BoardEditor.Running);
        Assert.Equal(2, scene.Board.Info.Level);
        Assert.Equal("2", scene.Editor.labelLevelName.text);
        Assert.Equal("CASUAL", scene.Editor.labelLevelCasualExpert.text);
        // The size counts only the visible tabs, 36 for this level.
        Assert.Equal("36 Tiles", scene.Editor.labelSize.text);
        Assert.Equal("25", scene.Editor.labelMovimentsLimitValue.text);
        foreach (TMPro.TextMeshProUGUI total in new[]
                 {
                     scene.Editor.labelLevelGold, scene.Editor.labelLevelMetal, scene.Editor.labelLevelRock,
                     scene.Editor.labelLevelGrass, scene.Editor.labelImp, scene.Editor.labelLevelLiana, scene.Editor.labelLevelThorn
                 })
            Assert.Equal("1", total.text);
        Assert.Equal("Runes (1)", scene.Editor.labelLevelItems.text);
    }

    [Fact]
    public void NewMakesABlankUnsavedBoard()
    {
        EditorScene scene = Open(2, "002");

        Click(scene, "btEditorNew");
        FrameLoop.RunFor(0.05f);

        // Level -1 marks a board that has never been saved, and the player's level follows it.
        Assert.Equal(-1, scene.Board.Info.Level);
        Assert.Equal(-1, Main.main.Player.SaveData.Level);
        Assert.Equal("New", scene.Editor.labelLevelName.text);
        // The 12 by 12 array keeps its outer ring hidden, which leaves 144 - 44 = 100 visible
        // tiles, the "100 Tiles" below.
        Assert.Equal(12, scene.Board.Tabs.GetLength(0));
        Assert.Equal(12, scene.Board.Tabs.GetLength(1));
        Assert.Equal("100 Tiles", scene.Editor.labelSize.text);
        Assert.Equal("0", scene.Editor.labelLevelRock.text);
        // Save is hidden because a new board has no number yet. Save As and the dialog give it
        // one.
        Assert.False(scene.Editor.btSave.activeSelf);
    }

    [Fact]
    public void EachToolPaintsWithTheLeftButtonAndUndoesWithTheRight()
    {
        EditorScene scene = Open();
        // Tab [3, 4] lies inside the ring, so every tool can paint it.
        BoardTab tab = scene.Board.Tabs[3, 4];
        BoardEditor editor = scene.Editor;

        // Each entry pairs a tool button with the piece it places and the total label it raises. A
        // null label means that piece has no total on the editor.
        foreach (var piece in new[]
                 {
                     ("btMetal", TipoToken.Metal, editor.labelLevelMetal), ("btRock", TipoToken.Rock, editor.labelLevelRock),
                     ("btGrass", TipoToken.Grass, editor.labelLevelGrass), ("btImp", TipoToken.Imp, editor.labelImp),
                     ("btToken", TipoToken.Token, null), ("btIce", TipoToken.Ice, null),
                     ("btPowerUp1", TipoToken.OnboardPowerUp01, null), ("btPowerUp2a", TipoToken.OnboardPowerUp02a, null),
                     ("btPowerUp2b", TipoToken.OnboardPowerUp02b, null), ("btPowerUp3", TipoToken.OnboardPowerUp03, null)
                 })
            PaintAndUndo(scene, piece.Item1, tab,
                () =>
                {
                    // Each tool replaces what the previous tool left, since each right click has
                    // already cleared the tab.
                    Assert.Equal(piece.Item2, tab.Token.Info.TipoToken);
                    if (piece.Item3 != null)
                        Assert.Equal("1", piece.Item3.text);
                },
                () =>
                {
                    Assert.True(tab.Token == null, piece.Item1);
                    if (piece.Item3 != null)
                        Assert.Equal("0", piece.Item3.text);
                });

        // Liana and thorns are held by a piece, as its PresoPattern, rather than being a kind of
        // piece. Both thorn tools count in the one thorn label.
        foreach (var held in new[]
                 {
                     ("btLiana", TabObstacle.Liana, editor.labelLevelLiana), ("btThorn1", TabObstacle.Thorn1, editor.labelLevelThorn),
                     ("btThorn2", TabObstacle.Thorn2, editor.labelLevelThorn)
                 })
            PaintAndUndo(scene, held.Item1, tab,
                () =>
                {
                    Assert.Equal(held.Item2, tab.Token.PresoPattern);
                    Assert.Equal("1", held.Item3.text);
                },
                () => Assert.Equal("0", held.Item3.text));

        PaintAndUndo(scene, "btGold", tab,
            () => Assert.Equal("1", editor.labelLevelGold.text), () => Assert.Equal(0, tab.GoldTile));
        PaintAndUndo(scene, "btNoSpawn", tab,
            () => Assert.True(tab.labelNoSpawnEditor.gameObject.activeSelf), () => Assert.False(tab.NoSpawn));
        PaintAndUndo(scene, "btEmpty", tab,
            () => Assert.True(tab.labelEmptyEditor.gameObject.activeSelf), () => Assert.False(tab.Emptyatstart));

        // The tab tool: the right button hides the tab (and what it holds), the left shows it.
        Click(scene, "btTab");
        FrameLoop.Frame();
        Press(tab, 1);
        // Hiding one of the 100 tiles leaves 99, and showing it again restores 100.
        Assert.False(tab.Visible);
        Assert.Equal("99 Tiles", editor.labelSize.text);
        Press(tab, 0);
        Assert.True(tab.Visible);
        Assert.Equal("100 Tiles", editor.labelSize.text);

        // The outer ring is never painted.
        BoardTab edge = scene.Board.Tabs[0, 4];
        Click(scene, "btToken");
        FrameLoop.Frame();
        Press(edge, 0);
        Assert.False(edge.Visible);
        Assert.Null(edge.Token);
    }

    [Fact]
    public void LimitsStepByOneTenOrAHundredAndStopAtZero()
    {
        EditorScene scene = Open();
        BoardInfo info = scene.Board.Info;

        // The default limit of 100 steps by 1, then 10, then 100: 100 + 1 + 10 + 100 = 211.
        Click(scene, "btMoreMovimentsLimit");
        Click(scene, "btMoreMovimentsLimit", KeyCode.LeftShift);
        Click(scene, "btMoreMovimentsLimit", KeyCode.LeftAlt);
        Assert.Equal(211, info.MovementsLimit);
        Click(scene, "btLessMoviments", KeyCode.LeftShift);
        Assert.Equal(201, info.MovementsLimit);
        // 201 - 100 = 101, 101 - 100 = 1, and the third step stops at 0 rather than going below.
        Click(scene, "btLessMoviments", KeyCode.LeftAlt);
        Click(scene, "btLessMoviments", KeyCode.LeftAlt);
        Click(scene, "btLessMoviments", KeyCode.LeftAlt);
        Assert.Equal(0, info.MovementsLimit);

        // The time limit starts at 120, so Shift gives 130. Alt then gives 30 and a plain step
        // gives 29. The last Alt step clamps 29 - 100 to 0.
        Click(scene, "btMoreTime", KeyCode.LeftShift);
        Assert.Equal(130, info.TimeLimit);
        Click(scene, "btLessTime", KeyCode.LeftAlt);
        Click(scene, "btLessTime");
        Assert.Equal(29, info.TimeLimit);
        Click(scene, "btLessTime", KeyCode.LeftAlt);
        Assert.Equal(0, info.TimeLimit);

        // Edit mode takes typed digits. Return ends it, which sets the limit and clears
        // EditingTime before the label refreshes.
        Click(scene, "btEditTime");
        Type(KeyCode.Alpha4, "4");
        Type(KeyCode.Alpha5, "5");
        Type(KeyCode.Return);
        Assert.Equal(45, info.TimeLimit);
        Assert.False(scene.Editor.EditingTime);
        FrameLoop.RunFor(0.05f);
        Assert.Equal("45", scene.Editor.labelTimeLimitValue.text);

        // The gold starts at 250, so Shift gives 260. Three Alt steps give 160, 60 and then 0 by
        // clamping.
        Click(scene, "btMoreLevelGold", KeyCode.LeftShift);
        Assert.Equal(260, info.LevelGold);
        Click(scene, "btLessLevelGold", KeyCode.LeftAlt);
        Click(scene, "btLessLevelGold", KeyCode.LeftAlt);
        Click(scene, "btLessLevelGold", KeyCode.LeftAlt);
        Assert.Equal(0, info.LevelGold);

        // The backgrounds wrap, so prior from 1 gives 12, and next twice gives 12 → 1 → 2.
        Click(scene, "btPriorBackground");
        Assert.Equal(12, info.Background);
        Click(scene, "btNextBackground");
        Click(scene, "btNextBackground");
        Assert.Equal(2, info.Background);
        Assert.Equal("bk2", scene.Board.CurrentBackground.name.Replace("(Clone)", ""));
        // The camera holds a single background, so a new one replaces the old one instead of being
        // stacked.
        Assert.Equal(1, scene.Board.CameraBackground.transform.childCount);
    }

    [Fact]
    public void StarsFollowTheLimitsUntilOneIsSetByHand()
    {
        EditorScene scene = Open();
        BoardInfo info = scene.Board.Info;

        Click(scene, "btMoreMovimentsLimit", KeyCode.LeftShift);
        FrameLoop.RunFor(0.05f);
        // With auto on, the move stars are 100 %, 80 % and 70 % of the 110-move limit.
        Assert.Equal(new[] { 110, 88, 77 }, new[] { info.Star1Moves, info.Star2Moves, info.Star3Moves });
        // The untouched 120 s time limit gives 120, 96 and 72, which is 100 %, 80 % and 60 %.
        Assert.Equal(new[] { 120, 96, 72 }, new[] { info.Star1Time, info.Star2Time, info.Star3Time });
        Assert.Equal("77", scene.Editor.label3Star.text);

        // Setting a star by hand turns its auto box off: star 1 becomes 110 + 10, and star 2's
        // time becomes 96 - 10.
        Click(scene, "btPlus1Star", KeyCode.LeftShift);
        Click(scene, "btMinus2StarTime", KeyCode.LeftShift);
        Click(scene, "btMoreMovimentsLimit");
        Click(scene, "btMoreTime");
        FrameLoop.RunFor(0.05f);
        // Raising the limits to 111 moves and 121 s no longer moves the stars, because both auto
        // boxes are off.
        Assert.Equal(new[] { 120, 88, 77 }, new[] { info.Star1Moves, info.Star2Moves, info.Star3Moves });
        Assert.Equal(new[] { 120, 86, 72 }, new[] { info.Star1Time, info.Star2Time, info.Star3Time });
        Assert.False(scene.Editor.cbAutoCalculate.isOn);
        Assert.False(scene.Editor.cbAutoCalculateTime.isOn);

        scene.Editor.cbAutoCalculate.isOn = true;
        FrameLoop.RunFor(0.05f);
        // Turning auto back on recomputes from 111 with truncation: 111 × 0.8 = 88.8 gives 88, and
        // 111 × 0.7 = 77.7 gives 77. Time stays manual.
        Assert.Equal(new[] { 111, 88, 77 }, new[] { info.Star1Moves, info.Star2Moves, info.Star3Moves });
        Assert.False(info.AutoCalculateScoreTime);
    }

    [Fact]
    public void TheTokenTogglesSetTheAvailableTokensAndTheTokenObjectives()
    {
        EditorScene scene = Open();
        BoardInfo info = scene.Board.Info;
        Assert.Equal(new[] { "token1", "token2", "token3", "token4", "token5" }, info.AvailableTokens);

        // Each toggle's name is the token it adds or removes, and the list keeps token order, not
        // click order.
        Click(scene, "AvailableTokens/token6");
        Click(scene, "AvailableTokens/token1");
        FrameLoop.Frame();
        Assert.Equal(new[] { "token2", "token3", "token4", "token5", "token6" }, info.AvailableTokens);
        Assert.Equal("Available Tokens (5)", scene.Editor.labelAvailableTokens.text);
        // The token objectives follow the list: Token1 takes the first available token and Token5
        // the fifth.
        Assert.Equal("token2", scene.Board.Objectives.Token1.spriteId);
        Assert.Equal("token6", scene.Board.Objectives.Token5.spriteId);
        Assert.Equal("token6", scene.Editor.LevelTokens.Token5.sprite.name);
        // With five tokens in the list, the sixth slot of the level's token row is hidden.
        Assert.False(scene.Editor.LevelTokens.Token6.gameObject.activeSelf);

        Click(scene, "btShuffleTokens");
        Assert.Equal(5, info.AvailableTokens.Count);
        // A shuffle keeps five distinct tokens, and the toggles and the first objective follow the
        // new list.
        Assert.Equal(5, new System.Collections.Generic.HashSet<string>(info.AvailableTokens).Count);
        foreach (Toggle toggle in scene.Editor.AvailableTokens.GetComponentsInChildren<Toggle>())
            Assert.Equal(info.AvailableTokens.Contains(toggle.name), toggle.isOn);
        Assert.Equal(info.AvailableTokens[0], scene.Board.Objectives.Token1.spriteId);

        Click(scene, "btShowHideAvailableTokens");
        // The panel turns about y, and 0.6 s lets the turn finish. The first click shows it at 0°
        // and the second hides it at 270°.
        FrameLoop.RunFor(0.6f);
        Assert.Equal(0, scene.Editor.AvailableTokens.transform.eulerAngles.y);
        Click(scene, "btShowHideAvailableTokens");
        FrameLoop.RunFor(0.6f);
        Assert.Equal(270, scene.Editor.AvailableTokens.transform.eulerAngles.y);
    }

    [Fact]
    public void ObjectivesStepAndObstacleKindsStayWithinTheBoardsCount()
    {
        EditorScene scene = Open();
        Click(scene, "btRock");
        FrameLoop.Frame();
        // Two rocks are painted, so the rock objective can go no higher than 2.
        Press(scene.Board.Tabs[2, 2], 0);
        Press(scene.Board.Tabs[3, 2], 0);

        // Shift asks for +10, but the rock objective stops at the board's 2 rocks. Grass stays at
        // 0 with none on the board.
        Click(scene, "EditorLevelObjectives/ObjectiveRock/btPlus", KeyCode.LeftShift);
        Click(scene, "EditorLevelObjectives/ObjectiveToken1/btPlus", KeyCode.LeftShift);
        // Token objectives have no board count to stop them: 10 + 1 = 11.
        Click(scene, "EditorLevelObjectives/ObjectiveToken1/btPlus");
        Click(scene, "EditorLevelObjectives/ObjectiveGrass/btPlus");
        FrameLoop.RunFor(0.1f);
        BoardObjectives objectives = scene.Board.Objectives;
        Assert.Equal(2, objectives.Rock.Qtde);
        Assert.Equal(0, objectives.Grass.Qtde);
        Assert.Equal(11, objectives.Token1.Qtde);
        Assert.Equal("x 2", scene.Interface.Find("EditorLevelObjectives/ObjectiveRock/label").GetComponent<TMPro.TextMeshProUGUI>().text);
        // The count is 2 while the quantities sum to 13, so it matches the two objectives set,
        // Rock and Token1, rather than their sum.
        Assert.Equal(2, scene.Board.Info.TotalObjectivesNoLevelItem);

        Click(scene, "EditorLevelObjectives/ObjectiveRock/btMinus", KeyCode.LeftAlt);
        // Alt takes 100 off the 2 rocks, and the objective stops at 0.
        Assert.Equal(0, objectives.Rock.Qtde);

        // With four tokens the fifth token objective has none and is hidden.
        Click(scene, "AvailableTokens/token5");
        FrameLoop.RunFor(0.1f);
        Assert.Equal(Vector3.zero, scene.Interface.Find("EditorLevelObjectives/ObjectiveToken5").localScale);
    }

    [Fact]
    public void APickedRuneIsPaintedAndCounted()
    {
        EditorScene scene = Open();
        // The item at index 1 paints rune02, as the sprite check below shows.
        EditorLevelItem rune = scene.Runes.LevelItems[1];
        BoardTab tab = scene.Board.Tabs[4, 4];

        // Clicking an item picks its rune for painting with the left button.
        rune.GetComponent<Button>().onClick.Invoke();
        Press(tab, 0);
        // The item's own plus raises that rune's quantity in Board.Runes, which shows in its
        // labelLevel.
        GameTest.Click(rune, "btPlus");
        Click(scene, "btMoreRunes");
        FrameLoop.RunFor(0.05f);

        Assert.Equal(3, scene.Runes.LevelItems.Count);
        Assert.Equal(TipoToken.Rune, tab.Token.Info.TipoToken);
        Assert.Equal("rune02", tab.Token.runeSprite.sprite.name);
        Assert.Equal("1", rune.labelLevel.text);
        Assert.Equal(1, scene.Board.Runes.GetItem("rune02").Qtde);
        Assert.Equal("Runes (2)", scene.Editor.labelLevelItems.text);
        // After one btMoreRunes the maximum reads 5, so six steps down would reach -1, and the
        // maximum stops at 0 instead.
        Assert.Equal("5", scene.Editor.labelMaxLevelItems.text);

        // The right button removes the painted rune, which brings the runes label back to 1.
        Press(tab, 1);
        for (int i = 0; i < 6; i++)
            Click(scene, "btLessRunes");
        FrameLoop.RunFor(0.05f);
        Assert.Null(tab.Token);
        Assert.Equal("Runes (1)", scene.Editor.labelLevelItems.text);
        Assert.Equal(0, scene.Board.Info.MaxLevelItems);
    }

    [Fact]
    public void SavingANewBoardAsksForItsNumber()
    {
        EditorScene scene = Open();

        Click(scene, "btSave");
        FrameLoop.Frame();
        // A board without a number opens the save dialog instead of saving.
        Assert.Contains(scene.Editor.formSave, Dialogs.Modals);
        // Each list holds one button per level number, 150 for Casual and 150 for Expert.
        Assert.Equal(150, scene.Editor.formSave.transform.Find("Buttons").childCount);
        Assert.Equal(150, scene.Editor.formSave.transform.Find("ButtonsExpert").childCount);
        GameTest.Click(scene.Editor.formSave, "Buttons/3");

        // The save happens inside the click, so the file and the player's level are checked before
        // any frame runs.
        Assert.True(File.Exists(LevelFile(3)));
        Assert.Equal("Level 3 Saved! \nCASUAL", scene.Editor.labelLevelSaved.text);
        Assert.Equal(3, Main.main.Player.SaveData.Level);
        FrameLoop.RunFor(1);
        Assert.Empty(Dialogs.Modals);
        Assert.Equal("3", scene.Editor.labelLevelName.text);
    }

    [Fact]
    public void ALoadedLevelIsTheOneSavedFieldForField()
    {
        EditorScene scene = Open();
        Board board = scene.Board;
        foreach (var paint in new[]
                 {
                     ("btMetal", 2, 2), ("btLiana", 3, 2), ("btThorn2", 4, 2), ("btGold", 5, 2), ("btToken", 5, 2),
                     ("btNoSpawn", 2, 3), ("btEmpty", 3, 3), ("btPowerUp2b", 5, 3), ("btGrass", 6, 3), ("btIce", 7, 3),
                     ("btImp", 8, 3), ("btRock", 9, 9), ("btThorn1", 10, 10)
                 })
        {
            Click(scene, paint.Item1);
            FrameLoop.Frame();
            Press(board.Tabs[paint.Item2, paint.Item3], 0);
        }
        Click(scene, "btTab");
        FrameLoop.Frame();
        // The tab tool's right button hides [4, 3], so a hidden tab is compared too.
        Press(board.Tabs[4, 3], 1);
        scene.Runes.LevelItems[2].GetComponent<Button>().onClick.Invoke();
        Press(board.Tabs[6, 2], 0);
        GameTest.Click(scene.Runes.LevelItems[0], "btPlus");
        Click(scene, "btMoreMovimentsLimit", KeyCode.LeftShift);
        Click(scene, "btLessTime");
        Click(scene, "btMinus3Star");
        Click(scene, "btNextBackground");
        Click(scene, "btMoreRunes");
        Click(scene, "AvailableTokens/token7");
        Click(scene, "EditorLevelObjectives/ObjectiveMetal/btPlus");
        Click(scene, "EditorLevelObjectives/ObjectiveToken2/btPlus", KeyCode.LeftShift);
        FrameLoop.RunFor(0.1f);
        // The board is saved as Expert 7 first. The snapshots are taken after that save, so
        // whatever the save itself changes is part of what is compared.
        SaveAs(scene, 7, true);
        string tabs = Tabs(board);
        string info = JsonUtility.ToJson(board.Info);
        string objectives = JsonUtility.ToJson(board.Objectives);
        string runes = JsonUtility.ToJson(board.Runes);
        // A Casual copy as level 4 checks that the load dialog lists each difficulty's files
        // apart.
        SaveAs(scene, 4);

        Click(scene, "btEditorNew");
        // The board is cleared with New before Load, so nothing carried over can make the
        // comparison pass.
        Click(scene, "btLoad");
        FrameLoop.Frame();
        Transform casual = scene.Editor.formLoad.transform.Find("Buttons");
        Transform expert = scene.Editor.formLoad.transform.Find("ButtonsExpert");
        // The only Casual file is 004, and the load buttons use the padded file number.
        Assert.Equal("004", Assert.Single(casual.GetComponentsInChildren<Button>()).name);
        expert.Find("007").GetComponent<Button>().onClick.Invoke();
        FrameLoop.RunFor(0.1f);

        Assert.Equal(tabs, Tabs(board));
        // JsonUtility writes the serialized fields, so each field of the info, objectives and
        // runes must come back equal.
        Assert.Equal(info, JsonUtility.ToJson(board.Info));
        Assert.Equal(objectives, JsonUtility.ToJson(board.Objectives));
        Assert.Equal(runes, JsonUtility.ToJson(board.Runes));
        Assert.Equal("7", scene.Editor.labelLevelName.text);
        Assert.Equal("EXPERT", scene.Editor.labelLevelCasualExpert.text);
        Assert.True(scene.Editor.AvailableTokens.transform.Find("token7").GetComponent<Toggle>().isOn);
        Assert.Equal("bk2", board.CurrentBackground.name.Replace("(Clone)", ""));
    }

    [Fact]
    public void NextAndPriorSaveAndStepThroughTheSavedLevels()
    {
        EditorScene scene = Open();
        // An unsaved board cannot step, so the arrow opens the save dialog and no level file is
        // written.
        Type(KeyCode.RightArrow);
        Assert.Contains(scene.Editor.formSave, Dialogs.Modals);
        Assert.Equal(-1, scene.Board.Info.Level);
        Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(LevelFile(1))));
        SaveAs(scene, 4);
        // After these saves the board is level 3, and the next line gives it an unsaved change to
        // 101 moves.
        SaveAs(scene, 3);
        Click(scene, "btMoreMovimentsLimit");

        // The arrow saves level 3 with its 101 moves, then loads the next saved level, 4, which
        // still has 100.
        Type(KeyCode.RightArrow);
        Assert.Equal(4, scene.Board.Info.Level);
        Assert.Equal(100, scene.Board.Info.MovementsLimit);
        Assert.Equal("4", scene.Editor.labelLevelName.text);

        // There is no level 5 file, so the step stays on 4 and creates none.
        Click(scene, "btNextLevel");
        Assert.Equal(4, scene.Board.Info.Level);
        Assert.Equal(4, Main.main.Player.SaveData.Level);
        Assert.False(File.Exists(LevelFile(5)));

        Type(KeyCode.LeftArrow);
        Assert.Equal(3, scene.Board.Info.Level);
        // 101 here proves that the step away from 3 saved the change.
        Assert.Equal(101, scene.Board.Info.MovementsLimit);
        Click(scene, "btPriorLevel");
        // Levels 1 and 2 were never saved, so stepping back stays on 3, and the player's level
        // stays on 3 with it.
        Click(scene, "btPriorLevel");
        Assert.Equal(3, scene.Board.Info.Level);
        Assert.Equal(3, Main.main.Player.SaveData.Level);
    }

    [Fact]
    public void PlayTestsTheLevelAndComesBackToItInTheEditor()
    {
        EditorScene scene = Open();
        // An unsaved board asks for a number before it can be played.
        Click(scene, "btPlay");
        FrameLoop.Frame();
        Assert.Contains(scene.Editor.formSave, Dialogs.Modals);
        SaveAs(scene, 6);
        Click(scene, "btRock");
        FrameLoop.Frame();
        // The rock is painted after the save, and it still appears on the played board below.
        Press(scene.Board.Tabs[5, 5], 0);

        Click(scene, "btPlay");
        FrameLoop.Frame();
        LevelScene level = LevelScene.Current;
        Assert.Equal("level", SceneManager.GetActiveScene().name);
        Assert.True(level.Level.btBackToEditor.activeSelf);
        Assert.Equal(TipoToken.Rock, level.Board.Tabs[5, 5].Token.Info.TipoToken);
        // Four seconds let the level's start finish until it accepts play.
        FrameLoop.RunFor(4);
        Assert.True(level.Interface.Playing);

        // The back button shows only in an editor play-test, and it returns to the same level
        // number.
        level.Level.btBackToEditor.GetComponent<Button>().onClick.Invoke();
        FrameLoop.Frame();
        scene = EditorScene.Current;
        Assert.Equal("editor", SceneManager.GetActiveScene().name);
        Assert.Equal(6, scene.Board.Info.Level);
        Assert.Equal(TipoToken.Rock, scene.Board.Tabs[5, 5].Token.Info.TipoToken);
        FrameLoop.RunFor(0.1f);
        // The rock total needs a short run before its label shows 1.
        Assert.Equal("1", scene.Editor.labelLevelRock.text);
    }
}
