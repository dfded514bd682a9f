/*
 * Settings shared by all players plus the player list that together form the save. Backup copies
 * the global settings and the active player's options into private fields, and Restore writes them
 * back and re-applies them through Main, so Backup must come first or Restore brings back zeros
 * and false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class BaseSaveData
{
    public bool CustomCursor = true;
    public bool FullScreen = true;
    public float MusicVolume = 0.7f; 
    public float SfxVolume = 0.7f;
    /// <summary>
    /// -1 means no active player; ValidActivePlayerIndex checks the index against the current list
    /// size.
    /// </summary>
    public int ActivePlayerIndex = -1;
    public bool ValidActivePlayerIndex
    {
        get
        {
            return (ActivePlayerIndex >= 0 && ActivePlayerIndex < playerList.Count);
        }

    }
    public List<Player> playerList = new List<Player>();
    public string GameLanguage = "";

    public bool UnlockedGame;

    public int ShowRemoveAdsCount;
    public int ShowRemoveAdsCountToShow = 5;



    /// <summary>
    /// JsonUtility skips private fields, so this snapshot never reaches the save file.
    /// </summary>
    private bool _CustomCursor;
    private bool _FullScreen;
    private float _MusicVolume;
    private float _SfxVolume;
    private bool _ShowHelp;
    private bool _MatchHint;
    private GameMode _GameMode;
    
    private Difficulty _Difficulty;
    


    public void Backup()
    {
        this._FullScreen = FullScreen;
        this._MusicVolume = MusicVolume;
        this._SfxVolume = SfxVolume;
        this._CustomCursor = CustomCursor;

        // The player's settings are kept only when an active player exists.
        if (Main.main.Player == null)
            return;
        this._ShowHelp = Main.main.Player.SaveData.ShowHelp;
        this._MatchHint = Main.main.Player.SaveData.MatchHint;
        this._GameMode = Main.main.Player.SaveData.GameMode;
        this._Difficulty = Main.main.Player.SaveData.Difficulty;

    }

    public bool ChangedGameMode()
    {

        // A GameMode or Difficulty change since Backup makes this true.
        if (Main.main.Player == null)
            return false;
        if (this._GameMode != Main.main.Player.SaveData.GameMode || this._Difficulty != Main.main.Player.SaveData.Difficulty)
            return true;


        return false;

    }

    public void Restore()
    {
        this.FullScreen = _FullScreen;
        this.MusicVolume = _MusicVolume;
        this.SfxVolume = _SfxVolume;
        this.CustomCursor = _CustomCursor;

        if (Main.main.Player != null)
        {
            Main.main.Player.SaveData.ShowHelp = this._ShowHelp;
            Main.main.Player.SaveData.MatchHint = this._MatchHint;
            Main.main.Player.SaveData.GameMode = this._GameMode;
       
            Main.main.Player.SaveData.Difficulty = this._Difficulty;
        }


        // Assigning the fields alone does not change the running game; these calls apply the
        // restored screen, audio and cursor settings.
        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);

        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
    }

    public bool TemPlayer(string text)
    {
        // Exact, case-sensitive name match; false for an empty list.
        return playerList.Any(p => p.SaveData.Name == text);
    }


}
