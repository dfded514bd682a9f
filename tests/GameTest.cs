/*
 * Base of every test: a fresh engine stand-in and a temporary home, so the save folder and the
 * PlayerPrefs file are the test's own. The stand-in's state is static, so tests run one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string Home;

    protected GameTest()
    {
        FrameLoop.Reset();
        Dialogs.Modals.Clear();
        Home = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
    }

    public void Dispose()
    {
        FrameLoop.Reset();
        Directory.Delete(Home, true);
    }
}
