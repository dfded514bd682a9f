/*
 * Game core singleton that owns the save data, builds the hidden dialogs and the cursor from
 * Resources prefabs, and reads and writes progress. Load takes JSON from a save file in SaveFolder
 * or, lacking one, from PlayerPrefs, overwrites SaveData with it and applies the screen and volume
 * settings before the language is chosen. LoadPrefabs parents each dialog under Canvas and the
 * cursor under CanvasFront. Save writes SaveData back to the same file once a player exists, and
 * the tutorial dialog is only built when first shown.
 */
using UnityEngine;
using DG.Tweening;
using System.Diagnostics;
using System.IO;
using System.Text;
using System;
using Debug = UnityEngine.Debug;

public class Main : MainBase
{
    public GameSpriteAtlas SpriteAtlas = new GameSpriteAtlas();

    private static Main _main;

    [Header("Editor")]
    //Lista de Forms que precisam aparecer no jogo.
    public Dialog formOptions;
    public Dialog formQuitGame;
    public Dialog formGameMode;
    public Dialog formDifficulty;
    public Dialog formExtras;
    public Dialog formTutorial;

    public Texture2D CursorTexture;

    [Header("Runtime")]

    [Header("SaveData")]
    public SaveData SaveData;



    public static Main main
    {
        get
        {
            // Unity's bool conversion is false for a destroyed object as well as for null, so a
            // destroyed cached instance triggers a fresh scene search.
            if (_main)
                return _main;
            else
			{
                _main = FindObjectOfType(typeof(Main)) as Main;
                return _main;
            }

        }
    }


    /// <summary>
    /// Assegura que o core do jogo apenas sera inicializado uma unica vez.
    /// </summary>
    public override void Awake() {

        // Only the first Main to wake becomes the singleton and runs the base setup; any later
        // copy destroys its own GameObject, so the shared state is never initialised twice.
        if (_main == null) 
        {
            _main = this;
            Screen.fullScreen = true;

            //Serve apenas para inicializar a instanciação dos objetos.
            //Arruma o bug de demorar para aparecer imagem na primeira vez que carrega.
            SpriteAtlas.StartSpriteList();

            base.Awake();
        }
        else
            Destroy(gameObject);
    }


    public override void Load() {
        string jsonText = "";
        string filePath = Path.Combine(SaveFolder, "save.sav");

        if (File.Exists(filePath))
        {
            byte[] decodedBytes = File.ReadAllBytes(filePath);
            jsonText = Encoding.UTF8.GetString(decodedBytes, 0, decodedBytes.Length);
                
        }
        else
        {
            // Without a save file the JSON comes from PlayerPrefs, and the empty default there
            // means no previous game.
            jsonText = PlayerPrefs.GetString("SaveGame", "");
        }


        if (jsonText != "") {

            try
            {
                // FromJsonOverwrite replaces only the fields present in the JSON, so settings
                // missing from an older save keep their current values; the setters then push the
                // loaded values to the screen and audio.
                JsonUtility.FromJsonOverwrite(jsonText, main.SaveData);
                main.SetFullScreen(main.SaveData.FullScreen);
                main.SetMusicVolume(main.SaveData.MusicVolume);
                main.SetSFXVolume(main.SaveData.SfxVolume);
            }
            catch
            {
                // Integer division truncates, so a 2500-byte text is reported as 2 kb; any setter
                // after the failing call is skipped.
                Debug.LogError("Corrupted Save File : Size " + Encoding.UTF8.GetByteCount(jsonText) / 1000 + " kb");
            }

        }
        else
        {
            // With no save, the language is cleared so the localization manager starts from an
            // empty setting before the language step below.
            main.SaveData.GameLanguage = "";
            I2.Loc.LocalizationManager.CurrentLanguage = main.SaveData.GameLanguage;
            Debug.Log("No Previous Game Found...");
        }

        // ConfiguraGameLanguage runs only when CheckExternalTranslation returns false.
        if (!CheckExternalTranslation())
            ConfiguraGameLanguage();
    }


    public override void LoadPrefabs()
    {
        Debug.Log("Starting Form Options...");
        // Each dialog is created from its prefab, parented to Canvas and hidden until a caller
        // shows it; only the options dialog is also recentred.
        main.formOptions = Instantiate(Resources.Load<GameObject>("Prefabs/formOptions")).GetComponent<Dialog>();
        main.formOptions.transform.SetParent(Canvas.transform);
        main.formOptions.transform.localPosition = Vector3.zero;
        main.formOptions.gameObject.SetActive(false);

        Debug.Log("Starting Form Quit Game...");
        main.formQuitGame = Instantiate(Resources.Load<GameObject>("Prefabs/formQuitGame")).GetComponent<Dialog>();
        main.formQuitGame.transform.SetParent(Canvas.transform);
        main.formQuitGame.gameObject.SetActive(false);

       

        Debug.Log("Starting FormGameMode...");
        main.formGameMode = Instantiate(Resources.Load<GameObject>("Prefabs/formGameMode")).GetComponent<Dialog>();
        main.formGameMode.transform.SetParent(Canvas.transform);
        main.formGameMode.gameObject.SetActive(false);

        Debug.Log("Starting formDifficulty...");
        main.formDifficulty = Instantiate(Resources.Load<GameObject>("Prefabs/formDifficulty")).GetComponent<Dialog>();
        main.formDifficulty.transform.SetParent(Canvas.transform);
        main.formDifficulty.gameObject.SetActive(false);

        Debug.Log("Starting Form Extras");
        main.formExtras = Instantiate(Resources.Load<GameObject>("Prefabs/formExtras")).GetComponent<Dialog>();
        main.formExtras.transform.SetParent(Canvas.transform);
        main.formExtras.gameObject.SetActive(false);


        Debug.Log("Starting Game Cursor...");
        main.GameCursor = Instantiate(Resources.Load<GameObject>("Prefabs/Cursor")).GetComponent<GameCursor>();
        main.GameCursor.transform.SetParent(CanvasFront.transform);
        main.GameCursor.transform.position = Vector3.zero;
        // Applies whatever CustomCursor holds right now, so Load must run first for the player's
        // saved choice to take effect; otherwise the default true applies.
        main.SetCustomCursor(main.SaveData.CustomCursor);
        // As the last sibling, the cursor is drawn after, and so above, everything else under
        // CanvasFront.
        main.GameCursor.transform.SetAsLastSibling();



    }


    public override void Save()
    {
        // Nothing is written while the player list is empty, so an existing save file stays
        // untouched until a player exists.
        if (main.SaveData.playerList.Count <= 0)
            return;

        Stopwatch sw = new Stopwatch();
        sw.Start();


        string jsonString = JsonUtility.ToJson(main.SaveData);
        byte[] encodedBytes = Encoding.UTF8.GetBytes(jsonString);

        string filePath = Path.Combine(SaveFolder, "save.sav");
        try
        {
            // If the file write throws, the same JSON is stored in PlayerPrefs instead.
            File.WriteAllBytes(filePath, encodedBytes);
        }
        catch
        {
            PlayerPrefs.SetString("SaveGame", jsonString);
        }

        sw.Stop();
        UnityEngine.Debug.Log("Time taken Save Dat: " + sw.Elapsed);
    }


    /// <summary>
    /// Verifica se e uma das plataformas móvel
    /// </summary>
    /// <returns></returns>
    public bool IsMobile()
    {
        // True only for the six mobile store publishers; every other publisher counts as not
        // mobile.
        if (Config.Publisher == Publisher.iOSFree || Config.Publisher == Publisher.iOSFull
            || Config.Publisher == Publisher.GoogleAndroidFree|| Config.Publisher == Publisher.GoogleAndroidFull
            || Config.Publisher == Publisher.AmazonAndroidFree || main.Config.Publisher == Publisher.AmazonAndroidFull)
            return true;

        return false;
    }

    public void ShowTutorial()
    {
        // Built on the first request and reused afterwards, then shown with a fade effect.
        if (main.formTutorial == null)
        {
            Debug.Log("Starting Form Tutorial");
            main.formTutorial = Instantiate(Resources.Load<GameObject>("Prefabs/formTutorial")).GetComponent<Dialog>();
            main.formTutorial.transform.SetParent(Canvas.transform);
            main.formTutorial.gameObject.SetActive(false);
        }

        Dialogs.ShowDialog(main.formTutorial,0f, ShowDialogEffect.Fade);

    }



}
