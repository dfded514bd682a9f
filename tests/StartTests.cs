/*
 * The start and the save: Main wakes on the first scene that the host builds, loads save.sav (or
 * the PlayerPrefs fallback), sets the language and builds its dialogs; Save writes what a fresh
 * start reads back.
 */
using System.Globalization;
using System.IO;
using I2.Loc;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    static Main Start(SaveData save = null, GameLanguage language = GameLanguage.AutoDetect)
    {
        Main main = FirstScene.Build();
        main.Config.GameLanguage = language;
        if (save != null)
            File.WriteAllText(Path.Combine(main.SaveFolder, "save.sav"), JsonUtility.ToJson(save));
        FrameLoop.Run(2);
        return main;
    }

    static SaveData TwoPlayers(string language)
    {
        var save = new SaveData { ActivePlayerIndex = 1, FullScreen = false, MusicVolume = 0.2f, SfxVolume = 0.4f, CustomCursor = false, GameLanguage = language };
        save.playerList.Add(new Player("Ana"));
        save.playerList.Add(new Player("Rui"));
        save.playerList[1].SaveData.LevelInfo(3).Stars = 2;
        save.playerList[1].SaveData.LevelInfo(3).Completed = true;
        save.playerList[1].GetPowerUpSave(LevelPowerUps.Hammer).Unlock();
        save.playerList[1].SaveData.PlayerDialog.Dialogs.Add("map1");
        return save;
    }

    [Fact]
    public void StartLoadsTheSaveAndBuildsItsDialogs()
    {
        Main main = Start(TwoPlayers("French"));

        Assert.Equal(new[] { "Ana", "Rui" }, main.SaveData.playerList.ConvertAll(p => p.SaveData.Name));
        Assert.Equal("Rui", main.Player.SaveData.Name);
        Assert.False(main.SaveData.FullScreen);
        Assert.False(Screen.fullScreen);
        Assert.Equal(0.2f, main.SaveData.MusicVolume);
        Assert.Equal(0.4f, main.SaveData.SfxVolume);
        Assert.Equal("French", main.SaveData.GameLanguage);
        Assert.Equal("French", LocalizationManager.CurrentLanguage);
        foreach (Dialog dialog in new[] { main.formOptions, main.formQuitGame, main.formGameMode, main.formDifficulty, main.formExtras })
        {
            Assert.Same(main.Canvas.transform, dialog.transform.parent);
            Assert.False(dialog.gameObject.activeSelf);
        }
        Assert.Same(main.CanvasFront.transform, main.GameCursor.transform.parent);
        Assert.False(main.GameCursor.gameObject.activeSelf);
        Assert.True(Cursor.visible);
        Assert.True(main.LoadingFinished);

        var second = new GameObject("Main").AddComponent<Main>();
        FrameLoop.Frame();
        Assert.True(second == null);
        Assert.Same(main, Main.main);
        Assert.Equal(5, main.Canvas.transform.childCount);
    }

    [Fact]
    public void SaveWritesWhatAFreshStartReadsBack()
    {
        Main main = Start();
        string saveFile = Path.Combine(main.SaveFolder, "save.sav");
        main.Save();
        Assert.False(File.Exists(saveFile));

        SaveData save = TwoPlayers("German");
        main.SaveData.playerList = save.playerList;
        main.SaveData.ActivePlayerIndex = 1;
        main.Save();
        string saved = JsonUtility.ToJson(main.SaveData);

        FrameLoop.Reset();
        Main again = Start();
        Assert.Equal(saved, JsonUtility.ToJson(again.SaveData));
        Assert.Equal(2, again.Player.SaveData.LevelInfo(3).Stars);
        Assert.True(again.Player.GetPowerUpSave(LevelPowerUps.Hammer).Unlocked);
        Assert.Equal("map1", again.Player.SaveData.PlayerDialog.Dialogs[0]);
    }

    [Fact]
    public void ACorruptSaveIsReportedAndTheDefaultsStay()
    {
        Main main = FirstScene.Build();
        File.WriteAllText(Path.Combine(main.SaveFolder, "save.sav"), "not a save");
        FrameLoop.Run(2);

        Assert.Contains(Log, line => line.StartsWith("Error: Corrupted Save File"));
        Assert.Empty(main.SaveData.playerList);
        Assert.Equal(-1, main.SaveData.ActivePlayerIndex);
        Assert.True(main.LoadingFinished);
    }

    [Fact]
    public void WhenTheSaveFileCannotBeWrittenPlayerPrefsKeepsItForTheNextStart()
    {
        Main main = Start();
        Directory.CreateDirectory(Path.Combine(main.SaveFolder, "save.sav"));
        main.SaveData.playerList = TwoPlayers("").playerList;
        main.SaveData.ActivePlayerIndex = 0;
        main.Save();

        FrameLoop.Reset();
        Main again = Start();
        Assert.Equal("Ana", again.Player.SaveData.Name);
        Assert.Equal(2, again.SaveData.playerList.Count);
    }

    [Fact]
    public void AFixedConfigLanguageOverridesTheSavedOneAndIsStoredAsI2NamesIt()
    {
        Main main = Start(TwoPlayers("French"), GameLanguage.Portuguese);

        Assert.Equal("Portuguese (Brazil)", LocalizationManager.CurrentLanguage);
        Assert.Equal("Portuguese (Brazil)", main.SaveData.GameLanguage);
    }

    [Fact]
    public void AutoDetectTakesTheSystemLanguageWhenNoneIsSaved()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
        try
        {
            Main main = Start();

            Assert.Equal("Italian", LocalizationManager.CurrentLanguage);
            Assert.Equal("Italian", main.SaveData.GameLanguage);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
