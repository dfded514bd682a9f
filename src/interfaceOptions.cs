/*
 * Runs the options dialog. Each time it opens, it copies the saved settings into the toggles and
 * sliders, shows the flag and the mode labels, and then backs up the save data. The toggle and
 * slider callbacks write each change straight through Main.main while the dialog is open. Ok then
 * saves, and Cancel restores the backup taken on opening, so that backup must be taken before any
 * edit. The language handlers set the I2 language and the saved language string and then redraw
 * the flag. FixedUpdate keeps the mode labels in step with the player's save.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;

public class interfaceOptions : MonoBehaviour
{
    [Header("Editor")]
    public TextMeshProUGUI labelGameMode = null;
    public TextMeshProUGUI labelDifficulty = null;

    [Header("Buttons")]

    public Toggle cbCustomCursor = null;
    public Toggle cbFullScreen = null;
    public Toggle cbShowHelp = null;
    public Toggle cbMatchHint = null;

    public Slider SFXVolume = null;
    public Slider MusicVolume = null;

    public RectTransform btOk = null;
    public RectTransform btCancel = null;

    [Header("Language")]
    public Image btFlag = null;
    public RectTransform LanguageGameObject = null;
    public List<Toggle> LanguageToggles = new List<Toggle>();

    void Start()
    {
    }

    /// <summary>
    /// Runs on every opening, not once, so the controls show the stored values each time. Setting
    /// isOn or value here can fire the controls' change callbacks when the value differs, which
    /// write the same values back.
    /// </summary>
    private void OnEnable()
    {
        // Only the cursor and full-screen toggles are null-checked. The help, hint and slider
        // references are used without a check.
        if (cbCustomCursor)
        {
            cbCustomCursor.isOn = Main.main.SaveData.CustomCursor;
        }

        if (cbFullScreen)
        {
            cbFullScreen.isOn = Main.main.SaveData.FullScreen;
        }

        // Help and hint live on the player's save, so their toggles keep their current state when
        // no player is loaded.
        if (Main.main.Player != null)
        {
            cbShowHelp.isOn  = Main.main.Player.SaveData.ShowHelp;
            cbMatchHint.isOn = Main.main.Player.SaveData.MatchHint;
        }

        SFXVolume.value   = Main.main.SaveData.SfxVolume;
        MusicVolume.value = Main.main.SaveData.MusicVolume;

		UpdateFlagSprite();

        UpdateGameMode();

		// The backup comes after the controls are set, so any writes those callbacks make are
		// already in the copy that Cancel returns to.
		Main.main.SaveData.Backup();
	}

    /// <summary>
    /// Needs Main.main.Player to be non-null.
    /// </summary>
    public void ShowHelp(bool _value)
    {
        Main.main.Player.SaveData.ShowHelp = _value;
    }
    
    public void CustomCursor(bool _value)
    {
        Main.main.SetCustomCursor(_value);
    }
    
    public void FullScreen(bool _value)
    {
        Main.main.SetFullScreen(_value);
    }

    /// <summary>
    /// Each slider move is forwarded as it happens, so the player hears the new volume before
    /// pressing Ok.
    /// </summary>
    public void SetSFXVolume(float _Volume)
    {
        Main.main.SetSFXVolume(_Volume);
    }

    public void SetMusicVolume(float _Volume)
    {
        Main.main.SetMusicVolume(_Volume);
    }

    void Update()
    {
    }

    /// <summary>
    /// Relaxed and Challenge only change the stored mode. The label follows on the next
    /// FixedUpdate.
    /// </summary>
    public void Relaxed()
    {
        Main.main.Player.SaveData.GameMode = GameMode.gmRelaxed;
    }

    public void Challenge()
    {
        Main.main.Player.SaveData.GameMode = GameMode.gmChallenge;
    }

    public void Ok()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());


        if (Main.main.Player != null)
        {
            Main.main.Player.SaveData.ShowHelp = cbShowHelp.isOn;
            Main.main.Player.SaveData.MatchHint = cbMatchHint.isOn;
        }
        Main.main.Save();

        // The level reloads only when the mode changed and the active scene is named "level". The
        // UI is blocked, and after a one-second DOTween delay any modals are closed before the
        // loading screen loads "level" again.
        if (Main.main.SaveData.ChangedGameMode())
        {
            if (SceneManager.GetActiveScene().name == "level")
            {
                Main.main.SetBlockedUITickCount(1);

                DOVirtual.DelayedCall(1f, () =>
                {
                    Utils.CloseModals();

                    LoadingScreen.LoadLevel("level");
                });
            }
        }
    }

    public void Cancel()
    {
        // Restore returns to the backup made in OnEnable, which undoes every write the callbacks
        // made since the dialog opened.
        Main.main.SaveData.Restore();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    /// <summary>
    /// These are three separate checks, so a mode other than these three leaves the label text as
    /// it was. Any difficulty other than Casual shows "expert". With no player loaded the labels
    /// are left as they are.
    /// </summary>
    void UpdateGameMode()
    {
        if (Main.main.Player == null)
            return;

        if (Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed)
        {
            labelGameMode.text = LocalizationManager.GetTranslation("relaxed");
        }

        if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge)
        {
            labelGameMode.text = LocalizationManager.GetTranslation("challenge");
        }

        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {
            labelGameMode.text = LocalizationManager.GetTranslation("timed");
        }

        labelDifficulty.text = LocalizationManager.GetTranslation((Main.main.Player.SaveData.Difficulty == Difficulty.Casual) ? "casual" : "expert");
    }

    public void UpdateFlagSprite()
    {
        // The flag button's parent is shown only when the configured language is Auto and there is
        // no external translation.
        btFlag.transform.parent.gameObject.SetActive(Main.main.Config.GameLanguage == GameLanguage.AutoDetect 
            && !Main.main.Config.ExternalTranslation);

        // With the flag hidden, Ok and Cancel are moved to x = -95 and x = 95. They are moved only
        // in this case.
        if(!btFlag.transform.parent.gameObject.activeSelf)
        {
            btOk.anchoredPosition = new Vector2(-95, btOk.anchoredPosition.y);
            btCancel.anchoredPosition = new Vector2(95, btCancel.anchoredPosition.y);
        }

        // Matching is by substring, and the first match wins. For example, "Portuguese (Brazil)"
        // finds "Portuguese" and gets "Brazil". A string that matches none, such as "English
        // (United States)", falls through to "Usa".
        if (Main.main.SaveData.GameLanguage.Contains("Portuguese"))
        {
            btFlag.sprite = getFlagSprite("Brazil");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("French"))
        {
            btFlag.sprite = getFlagSprite("France");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("German"))
        {
            btFlag.sprite = getFlagSprite("Germany");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Italian"))
        {
            btFlag.sprite = getFlagSprite("Italy");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
        {
            btFlag.sprite = getFlagSprite("Netherlands");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Japanese"))
        {
            btFlag.sprite = getFlagSprite("Japan");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Russian"))
        {
            btFlag.sprite = getFlagSprite("Russia");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Spanish"))
        {
            btFlag.sprite = getFlagSprite("Spain");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Polish"))
        {
            btFlag.sprite = getFlagSprite("Poland");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Czech"))
        {
            btFlag.sprite = getFlagSprite("Czech-Republic");
            return;
        }


        btFlag.sprite = getFlagSprite("Usa");

    }

    /// <summary>
    /// Looks the flag up by name in Main.main.SpriteAtlas and returns it unchanged.
    /// </summary>
    Sprite getFlagSprite(string flagName)
    {
        return Main.main.SpriteAtlas.GetSprite(flagName);
    }

    /// <summary>
    /// Each language handler ignores the off event, so only the toggle being turned on takes
    /// effect. I2 is given the language only when it differs. The saved string must contain the
    /// word that UpdateFlagSprite and Language match on.
    /// </summary>
    public void Portuguese(bool isOn)
    {
        if(!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Portuguese (Brazil)")
        {
            LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
        }

        Main.main.SaveData.GameLanguage = "Portuguese (Brazil)";

        UpdateFlagSprite();
    }

    public void English(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "English (United States)")
        {
            LocalizationManager.CurrentLanguage = "English (United States)";
        }

        Main.main.SaveData.GameLanguage = "English (United States)";

        UpdateFlagSprite();
    }

    public void German(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "German")
        {
            LocalizationManager.CurrentLanguage = "German";
        }

        Main.main.SaveData.GameLanguage = "German";

        UpdateFlagSprite();
    }

    public void Italian(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Italian")
        {
            LocalizationManager.CurrentLanguage = "Italian";
        }

        Main.main.SaveData.GameLanguage = "Italian";

        UpdateFlagSprite();
    }

    public void Japanese(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Japanese")
        {
            LocalizationManager.CurrentLanguage = "Japanese";
        }

        Main.main.SaveData.GameLanguage = "Japanese";

        UpdateFlagSprite();
    }

    public void French(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "French")
        {
            LocalizationManager.CurrentLanguage = "French";
        }
        
        Main.main.SaveData.GameLanguage = "French";

        UpdateFlagSprite();
    }

    public void Dutch(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Dutch")
        {
            LocalizationManager.CurrentLanguage = "Dutch";
        }

        Main.main.SaveData.GameLanguage = "Dutch";

        UpdateFlagSprite();
    }

    public void Russian(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Russian")
        {
            LocalizationManager.CurrentLanguage = "Russian";
        }

        Main.main.SaveData.GameLanguage = "Russian";

        UpdateFlagSprite();
    }

    public void Polish(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Polish")
        {
            LocalizationManager.CurrentLanguage = "Polish";
        }

        Main.main.SaveData.GameLanguage = "Polish";

        UpdateFlagSprite();
    }

    public void Spanish(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Spanish")
        {
            LocalizationManager.CurrentLanguage = "Spanish";
        }

        Main.main.SaveData.GameLanguage = "Spanish";

        UpdateFlagSprite();
    }

    public void Czech(bool isOn)
    {
        if (!isOn)
            return;

        if (LocalizationManager.CurrentLanguage != "Czech")
        {
            LocalizationManager.CurrentLanguage = "Czech";
        }

        Main.main.SaveData.GameLanguage = "Czech";

        UpdateFlagSprite();
    }


    /// <summary>
    /// The panel fades in from alpha 0 over 0.5 s. The toggles are chosen by position: 0 English, 1
    /// German, 2 Spanish, 3 French, 4 Italian, 5 Dutch, 6 Portuguese. The list therefore needs at
    /// least seven entries in that order.
    /// </summary>
    public void Language()
    {
        LanguageGameObject.gameObject.SetActive(true);

        LanguageGameObject.GetComponent<CanvasGroup>().alpha = 0;
        LanguageGameObject.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);

        // Japanese, Russian, Polish and Czech have no check here, so no toggle is turned on for
        // them. Turning a toggle on fires its handler, which stores the same language again.
        if (Main.main.SaveData.GameLanguage.Contains("English"))
        {
            LanguageToggles[0].isOn = true;
        }

        if (Main.main.SaveData.GameLanguage.Contains("German"))
        {
            LanguageToggles[1].isOn = true;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Spanish"))
        {
            LanguageToggles[2].isOn = true;
        }

        if (Main.main.SaveData.GameLanguage.Contains("French"))
        {
            LanguageToggles[3].isOn = true;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Italian"))
        {
            LanguageToggles[4].isOn = true;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
        {
            LanguageToggles[5].isOn = true;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Portuguese"))
        {
            LanguageToggles[6].isOn = true;
        }

        MasterAudio.PlaySound("sfx_menu_in");
    }

    /// <summary>
    /// Deactivation waits for the end of the 0.5 s InSine fade, so the panel stays visible while it
    /// fades out.
    /// </summary>
    public void LanguageClose()
    {
        LanguageGameObject.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetEase(Ease.InSine).OnComplete(()=> {

            LanguageGameObject.gameObject.SetActive(false);

        });

        MasterAudio.PlaySound("sfx_menu_out");
    }

    public void ChangeGameMode()
    {
        // Opens the game-mode form with a fade and no delay. Its choice reaches labelGameMode
        // through FixedUpdate.
        Dialogs.ShowDialog(Main.main.formGameMode, 0f, ShowDialogEffect.Fade, null, null);
    }

	/// <summary>
	/// Refreshes the labels on every fixed step, so a mode picked in the game-mode form or through
	/// Relaxed or Challenge shows without an explicit refresh call.
	/// </summary>
	public void FixedUpdate()
	{
        UpdateGameMode();
    }
}
