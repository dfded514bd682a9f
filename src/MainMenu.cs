/*
 * Drives the main menu. On start it shows the build version only when cheats are enabled, makes
 * sure a player is selected or asks for one to be created, fades in from black, and hides the
 * level-editor button unless the config allows it. The buttons open dialogs owned by Main, or save
 * and then go through LoadingScreen.LoadLevel. The welcome line is refreshed on every physics
 * step.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public static MainMenu instance;
    public TextMeshProUGUI edWelcome;
    public Dialog formCreatePlayer;
    public formError formError;
    public RectTransform formPlayers;
    public RectTransform framePlay;
    public RectTransform frameOptions;

    public RectTransform frameQuit;
    public GameObject GameLogo;

    public RectTransform btExtras;

    public GameObject btLevelEditor;
    public TextMeshProUGUI BuildVersion;
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        BuildVersion.text = Main.main.Config.GameVersion.GameVersionAsTextWithBetaLabel;

        BuildVersion.gameObject.SetActive(Main.main.IsCheatEnabled());

        LoadingScreen.LastLevelLoaded = "mainmenu";
        // A player with the editor placeholder name is treated as unnamed by the check below.
        if (Main.main.Player != null && Main.main.Player.SaveData.Name == "Player(Editor)")
        {
            Main.main.Player.SaveData.Name = "";
        }
        // With no usable player, the create form opens only if the player list is empty; otherwise
        // the first player is selected.
        if (Main.main.Player == null || Main.main.SaveData.ActivePlayerIndex==-1 || Main.main.Player.SaveData.Name == "")
        {

            if (Main.main.SaveData.playerList.Count == 0)
            {
                Dialogs.ShowDialog(formCreatePlayer, 2, ShowDialogEffect.Fade);
            }
            else
            {
                Main.main.SaveData.ActivePlayerIndex = 0;
            }

        }

        Main.main.FadeOutBlack();
        Main.main.SetBlockedUITickCount(1);


        if (!Main.main.Config.LevelEditor)
        {
            btLevelEditor.gameObject.SetActive(false);
        }
    }
    public void ChangePlayer()
    {
        Dialogs.ShowDialog(formPlayers);
    }

    
    public void Quit()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame, 0, ShowDialogEffect.Fade);
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions, 0, ShowDialogEffect.Fade);
    }

    /// <summary>
    /// Saves before leaving. The intro is loaded once, and its flag is cleared right after the load
    /// is started, since LoadLevel only begins a fade.
    /// </summary>
    public void Play()
    {
        Main.main.Save();
        if (Main.main.Player.SaveData.NeedShowIntro)
        {
            LoadingScreen.LoadLevel("intro");

            Main.main.Player.SaveData.NeedShowIntro = false;
        }
        else
        {
            LoadingScreen.LoadLevel("map");
        }
    }



    public void LevelEditor()
    {
        Main.main.Save();
        LoadingScreen.LoadLevel("editor");
    }
    public void Extras()
    {
        

        Dialogs.ShowDialog(Main.main.formExtras, 0, ShowDialogEffect.Fade);
    }

    /// <summary>
    /// Falls back to the translated word for "player" when no player exists yet.
    /// </summary>
    void FixedUpdate()
    {
        if (Main.main.Player != null)
        {
            edWelcome.text = string.Format(LocalizationManager.GetTranslation("hiplayer"),
                Main.main.Player.SaveData.Name);
        }
        else
        {
            edWelcome.text = string.Format(LocalizationManager.GetTranslation("hiplayer"),
                LocalizationManager.GetTranslation("player"));
        }
    }
}
