/*
 * The cutscenes and the credits as the host builds them: the intro runs on to the map and its
 * skip goes there at once; the conversation at 46 goes to intro2, which runs on to the map where
 * the conversation's second part plays, and its skip; the credits show the version, scroll and go
 * back to the main menu when they end or on a click.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CutsceneTests : GameTest
{
    static float LoadingStartedAt()
    {
        float start = Time.time;
        Wait(() => LoadingScreen.LoadingNow, 90f);
        return Time.time - start;
    }

    [Fact]
    public void TheIntroRunsAboutTwentySecondsToTheMapAndItsSkipGoesAtOnce()
    {
        MapTools.OpenMap(5, 5);
        SceneManager.LoadScene("intro");
        FrameLoop.Frame();
        Assert.InRange(LoadingStartedAt(), 19.5f, 20.5f);
        Assert.Equal("map", LoadingScreen.LevelToLoad);
        RunUntil("map");
        Assert.Equal("map", SceneManager.GetActiveScene().name);

        SceneManager.LoadScene("intro");
        FrameLoop.RunFor(1f);
        Click(UnityEngine.Object.FindObjectOfType<Intro>(), "btSkip");
        Assert.True(LoadingScreen.LoadingNow);
        Assert.Equal("map", LoadingScreen.LevelToLoad);
        RunUntil("map");
        Assert.NotNull(Map.instance);
    }

    [Fact]
    public void TheConversationAt46GoesToIntro2WhichRunsOnToTheMapForItsSecondPart()
    {
        Map map = MapTools.OpenMap(46, 46, p => p.GoalsCompleted.AddRange(new[] { "11", "21", "31", "41" }));
        FrameLoop.RunFor(0.6f);
        Assert.Equal("dialog46", map.MapDialogs.DialogTag);
        Click(map.MapDialogs, "btSkipDialog");
        RunUntil("intro2", 2f);
        Assert.Equal("intro2", SceneManager.GetActiveScene().name);

        float start = Time.time;
        RunUntil("map");
        Assert.InRange(Time.time - start, 20.5f, 21.5f);
        FrameLoop.RunFor(0.6f);
        Assert.Equal("dialog462", Map.instance.MapDialogs.DialogTag);
        Assert.Equal("dialog82", Map.instance.MapDialogs.LeftDialog.labelText.text);
        Assert.Equal(new[] { "dialog46" }, Saved().PlayerDialog.Dialogs);

        SceneManager.LoadScene("intro2");
        FrameLoop.RunFor(1f);
        Click(UnityEngine.Object.FindObjectOfType<Intro2>(), "btSkip");
        FrameLoop.Frame();
        Assert.Equal("map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheCreditsShowTheVersionScrollAndGoBackToTheMainMenuWhenTheyEndOrOnAClick()
    {
        MapTools.OpenMap(5, 5);
        SceneManager.LoadScene("credits");
        FrameLoop.Frame();
        var credits = UnityEngine.Object.FindObjectOfType<Credits>();
        Assert.Equal(String.Format(I2.Loc.LocalizationManager.GetTranslation("version"), MainBase.Version), credits.LabelVersion.text);
        Assert.Contains(MainBase.Version, credits.LabelVersion.text);
        Assert.InRange(LoadingStartedAt(), credits.CreditsTime + 1.5f, credits.CreditsTime + 2.5f);
        Assert.Equal(credits.MaxY, credits.Scroll.anchoredPosition.y, 3);
        Assert.Equal("mainmenu", LoadingScreen.LevelToLoad);
        RunUntil("mainmenu");
        Assert.NotNull(MainMenu.instance);

        SceneManager.LoadScene("credits");
        FrameLoop.RunFor(1f);
        Input.SetKey(KeyCode.Mouse0, true);
        FrameLoop.Frame();
        Input.SetKey(KeyCode.Mouse0, false);
        FrameLoop.Frame();
        Assert.True(LoadingScreen.LoadingNow);
        RunUntil("mainmenu");
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
    }
}
