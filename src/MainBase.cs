/*
 * Persistent controller that survives scene loads and sets up the runtime: it creates the save
 * folder, shows a build and FPS overlay, and keeps the audio volumes from save data in sync with
 * MasterAudio. Awake prepares global settings, and Start then runs StartGame (a one-time Load)
 * followed by FinishLoading (LoadPrefabs). Update handles global keys: Escape and Return go to the
 * top dialog, and there are cheat and debug shortcuts. FixedUpdate counts down a timed UI block
 * and applies the volumes. Setters such as SetFullScreen and SetSFXVolume only write
 * Main.main.SaveData or raise a flag, and Update or FixedUpdate applies the change later. Load,
 * Save and LoadPrefabs are empty virtual hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class MainBase : MonoBehaviour
{
    /// <summary>
    /// Returned by Player instead of a saved player whenever Config.UseOnlyEditorPlayer is set.
    /// </summary>
    public Player EditorPlayer;
    [Header("Config")]
    public GameConfig Config;
    [Header("Editor")]
    public Canvas Canvas;
    public Canvas CanvasFront;

    /// <summary>
    /// Must carry a CanvasGroup, because FadeInBlack and FadeOutBlack animate that component's
    /// alpha rather than the Image itself.
    /// </summary>
    public Image BlackFront;
    /// <summary>
    /// Shown by FixedUpdate only while BlockedUITickCount is above zero.
    /// </summary>
    public RectTransform BlockUI;
    [Header("Editor")]
    public TextMeshProUGUI BuildVersion;
    public TextMeshProUGUI BuildFPS;
    public GameCursor GameCursor;
    [Header("Runtime")]
    public string SaveFolder;
    public string BuildVersionText;
    public bool ShowBuildVersion;

    public bool GameStarted;
    public bool LoadingFinished;
    /// <summary>
    /// Set by SetFullScreen and cleared by the next Update, which then calls ChangeGameResolution
    /// once.
    /// </summary>
    public bool NeedChangeResolution;

    /// <summary>
    /// Captured in Start from the last entry of Screen.resolutions; windowed mode uses 80% of it.
    /// </summary>
    public Vector2 RunningResolution;

    /// <summary>
    /// Remaining UI block time in seconds; FixedUpdate subtracts fixedDeltaTime each physics step,
    /// so the value keeps going negative once it expires.
    /// </summary>
    public float BlockedUITickCount;

    /// <summary>
    /// Smoothed frame time, used only for the FPS readout.
    /// </summary>
    private float _deltaTime;

    public virtual void Awake()
    {
        Debug.Log("Starting Main...");
        Application.targetFrameRate = 60;
        Application.runInBackground = false;

        // Non-editor development builds always switch cheat mode on, so IsCheatEnabled is true
        // there as well as in the editor.
        if ((Application.isEditor == false) && (Debug.isDebugBuild))
        {
            Main.main.Config.CheatMode = true;
        }

        // Reserves room for 350 tweeners and 50 sequences.
        DOTween.SetTweensCapacity(350, 50);

        // Keeps this object alive across scene loads, so its fields and the update loops persist
        // for the whole session.
        DontDestroyOnLoad(gameObject);

        SaveFolder = GetSaveFolder();

        Debug.Log($"Save Folder : <b>{SaveFolder}</b>");

        // Creates the folder, including missing parent folders, on first run.
        if (!Directory.Exists(SaveFolder))
        {
            Directory.CreateDirectory(SaveFolder);
        }

        // The folder path is shown with forward slashes in the overlay, whatever separator
        // GetSaveFolder returned.
        BuildVersionText = "Save Folder : " + SaveFolder.Replace("\\","/") + "\n";
        BuildVersionText += $"Build {Version} {VersionDate} - Publisher: {Config.Publisher}";
        BuildVersion.text = BuildVersionText;
        // The overlay's parent object starts visible or hidden according to ShowBuildVersion;
        // Ctrl+Alt+V/B toggles it later.
        BuildVersion.transform.parent.gameObject.SetActive(ShowBuildVersion);
        Debug.Log(BuildVersionText);

        // Sends one analytics event per launch, carrying the configured publisher as its only
        // parameter.
        const string eventname       = "Game Started";
        var          lObjValueDict = new Dictionary<string, object>();
        lObjValueDict.Add("Publisher", Main.main.Config.Publisher.ToString());
        Analytics.CustomEvent(eventname, lObjValueDict);

        Debug.Log("Starting MasterAudio (Awake)...");
    }

    public virtual void Update()
    {
        if (NeedChangeResolution)
        {
            NeedChangeResolution = false;
            ChangeGameResolution();
        }

        // Player can be null when no valid active player exists, in which case the per-frame
        // player update is skipped.
        Player?.Update();

        // Escape triggers the top modal (the last in Dialogs.Modals) only if its
        // EscapeButton exists, is interactable and has at least one inspector-assigned listener;
        // listeners added only from code do not count. In every other case the press is left in
        // ReturnEscapeEvent.EscapePressed for other code to read.
        if (Input.GetKeyDown(KeyCode.Escape))
            if ((Dialogs.Modals.Count > 0) &&
                (Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null) &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable &&
                (Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick
                   .GetPersistentEventCount() > 0))
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
            else
                ReturnEscapeEvent.EscapePressed = true;

        // Same rule as Escape, applied to the top modal's OkButton, with
        // ReturnEscapeEvent.OkPressed as the fallback.
        if (Input.GetKeyDown(KeyCode.Return))
            if ((Dialogs.Modals.Count > 0) &&
                (Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null) &&
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable &&
                (Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() >
                 0))
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
            else
                ReturnEscapeEvent.OkPressed = true;

        // Moves 10% toward the latest frame time each frame; for example, 0.016 followed by a
        // 0.026 frame gives 0.016 + 0.001 = 0.017.
        _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
        if (IsCheatEnabled())
        {
            // F5 toggles the time scale between 1 and 5, and F4 between 1 and 0.1; either key
            // returns any non-1 scale to 1.
            if (Input.GetKeyDown(KeyCode.F5))
                Time.timeScale = Mathf.Approximately(Time.timeScale, 1) ? 5 : 1;
            if (Input.GetKeyDown(KeyCode.F4))
                Time.timeScale = Mathf.Approximately(Time.timeScale, 1) ? .1f : 1;
        }

        if (ShowBuildVersion)
        {
            // With _deltaTime at 0.017 the overlay reads " 17.0 ms (59 fps)", since 1 / 0.017 ≈
            // 58.8 rounds to a whole number.
            float msec    = _deltaTime * 1000.0f;
            float fps     = 1.0f / _deltaTime;
            BuildFPS.text = string.Format(" {0:0.0} ms ({1:0.} fps)", msec, fps);
        }

        // Ctrl+Alt+V or Ctrl+Alt+B flips the overlay and the flag together, so the FPS text
        // updates only while the overlay is shown.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
            if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.B))
            {
                BuildVersion.transform.parent.gameObject.SetActive(!BuildVersion.transform.parent.gameObject.activeSelf);
                ShowBuildVersion = !ShowBuildVersion;
            }

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
        {
            // Ctrl+Alt+S opens the save folder through the OS URL handler.
            Application.OpenURL(SaveFolder);
        }
    }

    /// <summary>
    /// Both volume setters only store the value; FixedUpdate pushes it to MasterAudio.
    /// </summary>
    public void SetSFXVolume(float value)
    {
        Main.main.SaveData.SfxVolume = value;
    }

    public void SetMusicVolume(float value)
    {
        Main.main.SaveData.MusicVolume = value;
    }

    public void ChangeFirstCursor()
    {
        SetCustomCursor(Main.main.SaveData.CustomCursor);
    }

    void Start()
    {
        // Assumes Screen.resolutions has at least one entry and takes the last one as the
        // reference resolution.
        RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length - 1]
                                              .width,
                                        Screen.resolutions[Screen.resolutions.Length - 1]
                                              .height);
        Debug.Log($"Start Game... Resolution {RunningResolution}");
        StartGame();
        FinishLoading();
    }

    /// <summary>
    /// Load runs only on the first call; later calls only log whether the game is already unlocked.
    /// </summary>
    public void StartGame()
    {
        if (!GameStarted)
        {
            GameStarted = true;
            Load();
        }

        if (!Main.main.SaveData.UnlockedGame)
        {
            Debug.Log("Starting Remove Ads");
        }
        else
        {
            Debug.Log("NO ADS - Game Already Unlocked");
        }
    }

    /// <summary>
    /// Exactly one of the two cursors is visible: the in-game GameCursor object or the system
    /// cursor. The choice is stored in save data.
    /// </summary>
    public void SetCustomCursor(bool customCursor)
    {
        if (customCursor)
        {
            GameCursor.gameObject.SetActive(true);
            Cursor.visible = false;
        }
        else
        {
            GameCursor.gameObject.SetActive(false);
            Cursor.visible = true;
        }

        Main.main.SaveData.CustomCursor = customCursor;
    }

    /// <summary>
    /// LoadingFinished also gates the macOS resolution retries in SetFullScreen.
    /// </summary>
    public void FinishLoading()
    {
        Debug.Log("Finishing Loading...");
        LoadingFinished = true;

        LoadPrefabs();
    }

    public virtual void LoadPrefabs()
    {
    }

    void FixedUpdate()
    {
        // The block is measured in seconds of physics time: SetBlockedUITickCount(0.5) with a
        // fixedDeltaTime of 0.02 lasts 25 steps. UIDisableInput.Enabled is the inverse of the
        // overlay.
        BlockedUITickCount -= Time.fixedDeltaTime;
        BlockUI.gameObject.SetActive(BlockedUITickCount > 0);
        UIDisableInput.Enabled = (BlockedUITickCount <= 0);
        // Volumes are applied only after MasterAudio has finished warming and an instance exists,
        // and only when the stored values differ, so changes made earlier are picked up on the
        // first eligible step.
        if ((MasterAudio.IsWarming == false) && (MasterAudio.SafeInstance != null))
        {
            if (!Mathf.Approximately(Main.main.SaveData.SfxVolume, MasterAudio.MasterVolumeLevel))
                MasterAudio.MasterVolumeLevel = Main.main.SaveData.SfxVolume;
            if (!Mathf.Approximately(Main.main.SaveData.MusicVolume, MasterAudio.PlaylistMasterVolume))
                MasterAudio.PlaylistMasterVolume = Main.main.SaveData.MusicVolume;
        }
    }

    public void SetBlockedUITickCount(float f)
    {
        // Only extends the block: with 0.5 s left, a call with 0.3 changes nothing, while a call
        // with 0.8 raises it to 0.8.
        if (f > BlockedUITickCount) BlockedUITickCount = f;
    }

    /// <summary>
    /// Load and Save are hooks for subclasses; here they do nothing.
    /// </summary>
    public virtual void Load()
    {

    }

    public virtual void Save()
    {

    }

    void OnApplicationFocus(bool focusStatus)
    {
        // Save runs whenever the window loses focus, not only on quit.
        if (!focusStatus)
            Save();
    }

    public bool IsCheatEnabled()
    {
        return Application.isEditor || Config.CheatMode;
    }

    public static string Version => Main.main.Config.GameVersion.GameVersionAsTextWithBetaLabel;
    public static string VersionDate => Main.main.Config.VersionDate.AsText;
    public static string VersionDateNoYear => Main.main.Config.VersionDate.AsTextNoYear;

    /// <summary>
    /// Stores the choice and sets Screen.fullScreen right away, while the resolution itself is
    /// applied on the next Update. On a macOS player, once loading has finished, a coroutine
    /// applies it again as well.
    /// </summary>
    public void SetFullScreen(bool fullScreen)
    {
        Main.main.SaveData.FullScreen = fullScreen;

        Screen.fullScreen  = fullScreen;
        NeedChangeResolution = true;

        if ((Application.platform == RuntimePlatform.OSXPlayer) && (LoadingFinished))
        {
            StartCoroutine(ChangeResolutionMac(fullScreen));
        }
    }

    /// <summary>
    /// Reapplies the resolution about 0.2, 0.7 and 1.7 seconds after the call, then forces windowed
    /// mode again if save data says windowed.
    /// </summary>
    IEnumerator ChangeResolutionMac(bool _fullscreen)
    {
        yield return new WaitForSeconds(0.2f);
        ChangeGameResolution();
        yield return new WaitForSeconds(0.5f);
        ChangeGameResolution();
        yield return new WaitForSeconds(1f);
        ChangeGameResolution();
        if (!Main.main.SaveData.FullScreen)
        {
            Screen.fullScreen    = false;
        }
    }

    /// <summary>
    /// Picks the size from Main.main.SaveData.FullScreen, not from Screen.fullScreen.
    /// </summary>
    void ChangeGameResolution()
    {
        if (!Main.main.SaveData.FullScreen)
        {
            // Windowed size is 80% of RunningResolution, truncated; for example 1920x1080 becomes
            // 1536x864.
            Screen.SetResolution((int)(RunningResolution.x * 0.8f),
                                 (int)(RunningResolution.y * 0.8f),
                                 false);
            Debug.Log($"Windowed Mode - {(int)(RunningResolution.x * 0.8f)}x{(int)(RunningResolution.y * 0.8f)}");
        }
        else
        {
            // In full screen, SetResolution is called only when the current screen resolution
            // differs from RunningResolution.
            if (!Mathf.Approximately(Screen.currentResolution.width, RunningResolution.x)
             || !Mathf.Approximately(Screen.currentResolution.height, RunningResolution.y))
                Screen.SetResolution((int)RunningResolution.x,
                                     (int)RunningResolution.y,
                                     true);
            Debug.Log($"Full Screen - {(int)RunningResolution.x}x{(int)RunningResolution.y}");
        }
    }

    /// <summary>
    /// Returns the editor player when the config forces it. Otherwise it returns the active entry
    /// of the saved player list, or null when the saved index is not valid.
    /// </summary>
    public Player Player
    {
        get
        {
            if (Config.UseOnlyEditorPlayer)
            {
                return EditorPlayer;
            }
            if (!Main.main.SaveData.ValidActivePlayerIndex) return null;
            return Main.main.SaveData.playerList[Main.main.SaveData.ActivePlayerIndex];
        }
    }

    public bool IsUiBlocked => BlockedUITickCount > 0;

    /// <summary>
    /// Joins the user's roaming application-data folder with a fixed subfolder path, one folder
    /// at a time, so each platform uses its own separator.
    /// </summary>
    public string GetSaveFolder()
    {
        var folder        = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        return Path.Combine(folder, "GarriTix", "The Lost Labyrinth");
    }

    public void BuyNow()
    {
        LoadingScreen.LoadLevel("paywall");
    }

    /// <summary>
    /// Copies the config's full-game flag into save data, overwriting any stored unlock state.
    /// </summary>
    internal void StartUnlockedInfo()
    {
        Main.main.SaveData.UnlockedGame = Config.FullGame;
    }

    /// <summary>
    /// Runs only when Config.ExternalTranslation is set. It picks a file in StreamingAssets by
    /// Config.GameLanguage (AutoDetect reads the generic lang.txt), replaces the first localization
    /// source with its contents and returns true. Otherwise it changes nothing and returns false.
    /// Any unlisted enum value throws.
    /// </summary>
    public bool CheckExternalTranslation()
    {
        Debug.Log(LocalizationManager.CurrentLanguage);
        if (Config.ExternalTranslation)
        {
            var file = "";
            switch (Config.GameLanguage)
            {
                case GameLanguage.AutoDetect:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/lang.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.English:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/en.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.French:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/fr.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.German:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/de.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Portuguese:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/br.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Spanish:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/es.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Italian:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/it.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Dutch:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/nl.txt",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Polish:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/pl.csv",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Czech:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/cz.csv",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Russian:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/ru.csv",
                                                          System.Text.Encoding.UTF8);
                    break;
                case GameLanguage.Japanese:
                    file = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/ja.txt",
                                                          System.Text.Encoding.UTF8);
                    Main.main.SaveData.GameLanguage = "Japanese";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Every file, .txt or .csv, is parsed as tab-separated, and Replace mode overwrites
            // the source's existing terms.
            LocalizationManager.Sources[0]
                               .Import_CSV(string.Empty, file, eSpreadsheetUpdateMode.Replace, '\t');
            // Switches to the language at index 1 of the imported source, whatever GameLanguage
            // was chosen.
            LocalizationManager.CurrentLanguage = LocalizationManager.Sources[0].mLanguages[1].Name;
            LocalizationManager.LocalizeAll(false);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Resolves the language from save data, the system language and the config, applies it to
    /// LocalizationManager and stores the result back.
    /// </summary>
    public void ConfiguraGameLanguage()
    {
        // An empty saved language is filled with the system language's enum name, for example
        // SystemLanguage.German gives "German".
        if (Main.main.SaveData.GameLanguage == "")
        {
            Main.main.SaveData.GameLanguage = Application.systemLanguage.ToString();
        }

        // Any fixed config language overrides the saved one; AutoDetect keeps the saved or system
        // value.
        switch (Config.GameLanguage)
        {
            case GameLanguage.English:
                Main.main.SaveData.GameLanguage = "English";
                break;
            case GameLanguage.French:
                Main.main.SaveData.GameLanguage = "French";
                break;
            case GameLanguage.German:
                Main.main.SaveData.GameLanguage = "German";
                break;
            case GameLanguage.Portuguese:
                Main.main.SaveData.GameLanguage = "Portuguese";
                break;
            case GameLanguage.Spanish:
                Main.main.SaveData.GameLanguage = "Spanish";
                break;
            case GameLanguage.Italian:
                Main.main.SaveData.GameLanguage = "Italian";
                break;
            case GameLanguage.Dutch:
                Main.main.SaveData.GameLanguage = "Dutch";
                break;
            case GameLanguage.Polish:
                Main.main.SaveData.GameLanguage = "Polish";
                break;
            case GameLanguage.Czech:
                Main.main.SaveData.GameLanguage = "Czech";
                break;
            case GameLanguage.Russian:
                Main.main.SaveData.GameLanguage = "Russian";
                break;
            case GameLanguage.Japanese:
                Main.main.SaveData.GameLanguage = "Japanese";
                break;
            case GameLanguage.AutoDetect:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
        // Stores the name LocalizationManager reports after the assignment, so save data holds the
        // language that is actually active.
        Main.main.SaveData.GameLanguage = LocalizationManager.CurrentLanguage;
    }

    /// <summary>
    /// Always restarts from alpha 0 and reaches full black in 1 second before calling OnComplete.
    /// </summary>
    public void FadeInBlack(Action OnComplete = null)
    {
        BlackFront.gameObject.SetActive(true);
        BlackFront.GetComponent<CanvasGroup>().alpha = 0;
        BlackFront.GetComponent<CanvasGroup>()
                  .DOFade(1, 1)
                  .OnComplete(() =>
                  {
                      OnComplete?.Invoke();
                  });
    }

    /// <summary>
    /// Fades from the current alpha to 0 over 0.5 seconds. The object is deactivated before
    /// OnComplete runs.
    /// </summary>
    public void FadeOutBlack(Action OnComplete = null)
    {
        BlackFront.GetComponent<CanvasGroup>()
                  .DOFade(0, 0.5f)
                  .OnComplete(() =>
                  {
                      BlackFront.gameObject.SetActive(false);
                      OnComplete?.Invoke();
                  });
    }

    void OnApplicationQuit()
    {
        Debug.Log("Application ending after " + Time.time + " seconds");

        if (!Application.isEditor)
        {
            // Outside the editor the process is killed right after the log line, so no code runs
            // after this point.
            Process.GetCurrentProcess().Kill();
        }
    }
}
