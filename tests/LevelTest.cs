/*
 * The level tests' own helpers around the host's level scene. Load starts Main through the host's
 * first scene, gives it a player on the wanted level, difficulty and game mode, and loads the
 * "level" scene, which the host builds as the engine would load it; Level.Start runs in the frame
 * of the load, as in Unity. LevelTest is the base of the level tests: it fails a test on any
 * error, exception or warning in the log, since the loop logs them and goes on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public static class LevelSceneTools
{
    public static Token TokenAt(this LevelScene scene, int col, int row)
    {
        return scene.Board.Tabs[col, row].Token;
    }

    public static PlayerSaveData Player(this LevelScene scene)
    {
        return Main.main.Player.SaveData;
    }

    /// <summary>Runs frames until the intro is over and the interface plays (3.5 s in).</summary>
    public static void WaitForPlay(this LevelScene scene)
    {
        for (int i = 0; i < 600 && !scene.Interface.Playing; i++)
            FrameLoop.Frame();
    }
}

/// <summary>
/// Base of the level tests: every error, exception or warning the game logs (the loop logs a
/// thrown exception and goes on) is kept in Problems and fails the test through AssertClean.
/// </summary>
public abstract class LevelTest : GameTest, IDisposable
{
    protected readonly List<string> Problems = new List<string>();

    protected LevelTest()
    {
        Application.logMessageReceived += Watch;
    }

    /// <summary>
    /// Starts the game, enters the level as the map would (the player's Level, Difficulty and
    /// GameMode set), and runs the frame that loads the scene and runs Level.Start. Help steps
    /// are off (the player's ShowHelp), so no tutorial opens over the board. The seed makes the
    /// random pieces the same on every run.
    /// </summary>
    protected static LevelScene Load(int level = 1, Difficulty difficulty = Difficulty.Casual,
                                     GameMode mode = GameMode.gmChallenge, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        StartWithPlayer(player =>
        {
            player.Level = level;
            player.Difficulty = difficulty;
            player.GameMode = mode;
            player.ShowHelp = false;
        });

        SceneManager.LoadScene("level");
        FrameLoop.Frame();
        return LevelScene.Current;
    }

    /// <summary>The mouse press on a piece (the engine finds it under the pointer).</summary>
    protected static void Press(Component target)
    {
        target.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
    }

    private void Watch(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Log)
            Problems.Add(type + ": " + condition + "\n" + stackTrace);
    }

    protected void AssertClean()
    {
        Assert.Empty(Problems);
    }

    public new void Dispose()
    {
        Application.logMessageReceived -= Watch;
        base.Dispose();
    }
}
