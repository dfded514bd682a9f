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
}
