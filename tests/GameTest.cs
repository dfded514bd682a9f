/*
 * Base of every test: a fresh engine stand-in and a temporary home, so the save folder and the
 * PlayerPrefs file are the test's own. The stand-in's state is static, so tests run one at a time.
 * The game's log is kept, and an exception that the loop logged, as Unity does, fails the test.
 * Below are the helpers the tests share: a start with one player, waits, clicks and the save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Home;
    protected readonly List<string> Log = new List<string>();
    readonly Application.LogCallback keepLog;

    protected GameTest()
    {
        FrameLoop.Reset();
        Dialogs.Modals.Clear();
        // The game's statics outlive a test: no load under way, no editor running.
        LoadingScreen.LoadingNow = false;
        BoardEditor.Running = false;
        BoardEditor.instance = null;
        EditorRunes.instance = null;
        BoardTab.TabFocused = null;
        Home = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
        keepLog = (text, stack, type) => Log.Add(type + ": " + text);
        Application.logMessageReceived += keepLog;
    }

    public void Dispose()
    {
        FrameLoop.Reset();
        Application.logMessageReceived -= keepLog;
        Directory.Delete(Home, true);
        Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
    }

    /// <summary>
    /// Starts Main alone, as a scene played on its own starts from it, runs its first frame and
    /// gives it one active player, "Tester", as setup leaves it.
    /// </summary>
    public static Main StartWithPlayer(Action<PlayerSaveData> setup)
    {
        Main main = FirstScene.BuildMain();
        FrameLoop.Frame();
        var player = new Player("Tester");
        setup(player.SaveData);
        main.SaveData.playerList.Add(player);
        main.SaveData.ActivePlayerIndex = main.SaveData.playerList.Count - 1;
        return main;
    }

    /// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
    public static void Wait(Func<bool> condition, float seconds)
    {
        for (float t = 0; !condition(); t += FrameLoop.FrameTime)
        {
            Assert.True(t < seconds, "waited " + seconds + " s");
            FrameLoop.Frame();
        }
    }

    /// <summary>Runs frames until the named scene is active.</summary>
    public static void RunUntil(string scene, float seconds = 30)
    {
        for (float t = 0; t < seconds && SceneManager.GetActiveScene().name != scene; t += FrameLoop.FrameTime)
            FrameLoop.Frame();
    }

    /// <summary>A click on the button of that name under parent (or on parent itself).</summary>
    public static void Click(Component parent, string name = null)
    {
        Transform t = name == null ? parent.transform : parent.transform.Find(name);
        t.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>The active player as save.sav holds it.</summary>
    public static PlayerSaveData Saved()
    {
        var saved = JsonUtility.FromJson<SaveData>(File.ReadAllText(Path.Combine(Main.main.SaveFolder, "save.sav")));
        return saved.playerList[saved.ActivePlayerIndex].SaveData;
    }
}
