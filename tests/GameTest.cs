/*
 * Base of every test: a fresh engine stand-in and a temporary home, so the save folder and the
 * PlayerPrefs file are the test's own. The stand-in's state is static, so tests run one at a time.
 * The game's log is kept, and an exception that the loop logged, as Unity does, fails the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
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
}
