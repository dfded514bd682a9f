/*
 * The build's settings, set in Main's inspector. The shipped game is the demo, not yet bought,
 * and reads its levels from Resources.
 */
using System;

[Serializable]
public class GameConfig
{
    public Publisher Publisher = Publisher.TallaLorGames;
    public bool CheatMode = false;
    public GameVersion GameVersion = new GameVersion();
    public GameDate VersionDate = new GameDate(new DateTime(2026, 12, 15));
    public bool UseOnlyEditorPlayer = false;
    public bool FullGame = false;
    public bool ExternalTranslation = false;
    public GameLanguage GameLanguage = GameLanguage.AutoDetect;
    public bool LevelEditor = false;
    public bool Demo = true;
    public bool LogLevelsInfo = false;
}
