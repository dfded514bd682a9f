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
    static void RunUntil(string scene)
    {
        for (int i = 0; i < 1800 && SceneManager.GetActiveScene().name != scene; i++)
            FrameLoop.Frame();
    }

    /// <summary>
    /// Starts Main with the editor on and a player on the given level, shows the main menu and
    /// presses its LevelEditor button.
    /// </summary>
    static EditorScene Open(int level = 1)
    {
        Main main = FirstScene.BuildMain();
        main.Config.LevelEditor = true;
        FrameLoop.Frame();
        var player = new Player("Tester");
        player.SaveData.Level = level;
        main.SaveData.playerList.Add(player);
        main.SaveData.ActivePlayerIndex = 0;
        SceneManager.LoadScene("mainmenu");
        FrameLoop.Frame();
        MainMenu.instance.btLevelEditor.GetComponent<Button>().onClick.Invoke();
        RunUntil("editor");
        FrameLoop.Frame();
        return EditorScene.Current;
    }

    static void Click(EditorScene scene, string button)
    {
        scene.Interface.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void TheMainMenuOpensTheEditorOnANewBoard()
    {
        EditorScene scene = Open();

        Assert.True(BoardEditor.Running);
        Assert.Equal(12, scene.Board.Info.TotalColunas);
        Assert.Equal(-1, scene.Board.Info.Level);
        Assert.Equal("New", scene.Editor.labelLevelName.text);
        Assert.Equal("100 Tiles", scene.Editor.labelSize.text);
    }

    /// <summary>The pointer over a tab (the engine sends the mouse messages to its collider).</summary>
    static void Hover(BoardTab tab)
    {
        tab.SendMessage("OnMouseEnter");
    }

    /// <summary>Holds a mouse button over the tab for a frame, then lets it go and waits for a physics step.</summary>
    static void Press(BoardTab tab, int button)
    {
        Hover(tab);
        Input.SetKey(KeyCode.Mouse0 + button, true);
        FrameLoop.Frame();
        Input.SetKey(KeyCode.Mouse0 + button, false);
        FrameLoop.RunFor(0.05f);
    }

    /// <summary>Picks a tool, then paints the tab with the left button and undoes it with the right.</summary>
    static void PaintAndUndo(EditorScene scene, string tool, BoardTab tab, System.Action painted, System.Action undone)
    {
        Click(scene, tool);
        FrameLoop.Frame();
        Press(tab, 0);
        painted();
        Press(tab, 1);
        undone();
    }

    [Fact]
    public void EachToolPaintsWithTheLeftButtonAndUndoesWithTheRight()
    {
        EditorScene scene = Open();
        BoardTab tab = scene.Board.Tabs[3, 4];
        BoardEditor editor = scene.Editor;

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
}
