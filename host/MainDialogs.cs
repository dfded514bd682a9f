/*
 * Main's dialog prefabs as the engine would load them from Resources: each saved inactive with its
 * Dialog, the black behind it, its own script with the controls the script reads, and its buttons
 * and toggles wired to the handlers the prefab calls. Ok and Cancel are the buttons Return and
 * Escape press. The main menu's dialogs share the helpers below.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Scenes;

/// <summary>
/// Each dialog here comes from Prefab, which hides it and adds its black backdrop. Its script
/// component is then added to the same object, so GetComponent&lt;Dialog&gt; on the script finds
/// that dialog. Buttons are wired to the script's handlers through persistent listeners.
/// </summary>
public static class MainDialogs
{
    /// <summary>Registers the dialog prefabs that Main.LoadPrefabs and Main.ShowTutorial load.</summary>
    public static void Build()
    {
        BuildOptions();

        // OkCancel makes btOk call QuitGame and btCancel call CloseQuitGame.
        var quit = Prefab("formQuitGame").gameObject.AddComponent<formQuitGame>();
        OkCancel(quit.GetComponent<Dialog>(), quit.QuitGame, quit.CloseQuitGame);

        var mode = Prefab("formGameMode").gameObject.AddComponent<formGameMode>();
        // The list keeps the order of the names given, so index 0 is cbRelaxed and index 2 is
        // cbTimed.
        mode.GameModes = Toggles(mode.transform, "cbRelaxed", "cbChallenge", "cbTimed");
        OkCancel(mode.GetComponent<Dialog>(), mode.Ok, mode.Cancel);

        var difficulty = Prefab("formDifficulty").gameObject.AddComponent<formDifficulty>();
        difficulty.Difficulties = Toggles(difficulty.transform, "cbCasual", "cbExpert");
        OkCancel(difficulty.GetComponent<Dialog>(), difficulty.Ok, difficulty.Cancel);

        // Extras has no Ok button. Only btClose is set as its EscapeButton, and it calls the
        // dialog's own CloseDialog rather than a handler on formExtras.
        Dialog extras = Prefab("formExtras");
        var form = extras.gameObject.AddComponent<formExtras>();
        Button("btPrivacy", extras.transform, form.Privacy);
        Button("btCredits", extras.transform, form.Credits);
        Button("btTutorial", extras.transform, form.Tutorial);
        extras.EscapeButton = Button("btClose", extras.transform, extras.CloseDialog);

        BuildTutorial();
    }

    /// <summary>A dialog prefab, saved inactive so that none wakes before it is shown.</summary>
    static Dialog Prefab(string name)
    {
        GameObject prefab = Resources.Prefab("Prefabs/" + name);
        prefab.SetActive(false);
        // Behind adds a child image named "Black" under the dialog and colours it black.
        return Behind(prefab.AddComponent<Dialog>());
    }

    /// <summary>Toggles of which one is ticked at a time; the dialog clears them all on opening.</summary>
    static List<Toggle> Toggles(Transform parent, params string[] names)
    {
        var group = Child("Toggles", parent, true).AddComponent<ToggleGroup>();
        // With switch-off allowed, every toggle in the group can be off at once. Without it, the
        // group would keep one toggle ticked and could not be cleared.
        group.allowSwitchOff = true;
        var toggles = new List<Toggle>();
        foreach (string name in names)
        {
            Toggle toggle = Toggle(name, group.transform);
            // Sharing one group means ticking a toggle unticks whichever other toggle was on.
            toggle.group = group;
            toggles.Add(toggle);
        }
        return toggles;
    }

    static Slider Slider(string name, Transform parent, UnityAction<float> handler)
    {
        Slider slider = Child(name, parent, true).AddComponent<Slider>();
        // The handler receives the slider's new value each time it changes.
        slider.onValueChanged.AddPersistentListener(handler);
        return slider;
    }

    static void BuildOptions()
    {
        Dialog dialog = Prefab("formOptions");
        Transform t = dialog.transform;
        var options = dialog.gameObject.AddComponent<interfaceOptions>();
        options.labelGameMode = Label("labelGameMode", t);
        options.labelDifficulty = Label("labelDifficulty", t);
        Button("btGameMode", t, options.ChangeGameMode);
        options.cbCustomCursor = Toggle("cbCustomCursor", t, options.CustomCursor);
        options.cbFullScreen = Toggle("cbFullScreen", t, options.FullScreen);
        options.cbShowHelp = Toggle("cbShowHelp", t, options.ShowHelp);
        // Unlike the three toggles above, cbMatchHint gets no handler here, so its state is
        // reached only through the field.
        options.cbMatchHint = Toggle("cbMatchHint", t);
        options.SFXVolume = Slider("SFXVolume", t, options.SetSFXVolume);
        options.MusicVolume = Slider("MusicVolume", t, options.SetMusicVolume);
        OkCancel(dialog, options.Ok, options.Cancel);
        // Both buttons were built as UI children with a RectTransform, so these casts hold.
        // EscapeButton is the btCancel that OkCancel just made.
        options.btOk = (RectTransform)dialog.OkButton.transform;
        options.btCancel = (RectTransform)dialog.EscapeButton.transform;

        // The flag is the face of the button that opens the language panel.
        options.btFlag = Child("Flag", Button("btLanguage", t, options.Language).transform, true).AddComponent<Image>();
        GameObject panel = Child("Language", t, true);
        // The language panel starts hidden, behind the btLanguage button.
        panel.SetActive(false);
        panel.AddComponent<CanvasGroup>();
        var group = panel.AddComponent<ToggleGroup>();
        options.LanguageGameObject = (RectTransform)panel.transform;
        foreach (UnityAction<bool> language in new UnityAction<bool>[]
                 {
                     options.English, options.German, options.Spanish, options.French, options.Italian, options.Dutch,
                     options.Portuguese, options.Japanese, options.Russian, options.Polish, options.Czech
                 })
        {
            // The toggle's name comes from the handler's method name, so options.English yields
            // "cbEnglish". LanguageToggles follows the array order, English first and Czech
            // eleventh.
            Toggle toggle = Toggle("cb" + language.Method.Name, panel.transform, language);
            toggle.group = group;
            options.LanguageToggles.Add(toggle);
        }
        // This btClose sits inside the language panel, not on the dialog, and calls LanguageClose.
        Button("btClose", panel.transform, options.LanguageClose);
    }

    static void BuildTutorial()
    {
        Dialog dialog = Prefab("formTutorial");
        Transform t = dialog.transform;
        var tutorial = dialog.gameObject.AddComponent<formTutorial>();
        tutorial.Arrow = Child("Arrow", t, true).AddComponent<Image>();
        // Menu and each page below are CanvasGroups on their own UI children. All are parented
        // straight under the dialog except the menu's four buttons.
        tutorial.Menu = Page("Menu", t);
        Transform menu = tutorial.Menu.transform;
        Button("btHowToPlay", menu, tutorial.ShowHowToPlay);
        Button("btObstacles", menu, tutorial.ShowObstacles);
        Button("btPowerUps", menu, tutorial.ShowPowerUps);
        Button("btBonus", menu, tutorial.ShowBonusPowerUps);
        tutorial.HowToPlay = Page("HowToPlay", t);
        tutorial.Obstacles1 = Page("Obstacles1", t);
        tutorial.Obstacles2 = Page("Obstacles2", t);
        tutorial.Powerups1 = Page("Powerups1", t);
        tutorial.Powerups2 = Page("Powerups2", t);
        tutorial.BonusPowerUp = Page("BonusPowerUp", t);
        tutorial.btPrior = Button("btPrior", t, tutorial.Prior);
        tutorial.btNext = Button("btNext", t, tutorial.Next);
        // The tutorial sets only an EscapeButton, btOkBack. It has no OkButton or FocusOnShow,
        // unlike the dialogs built with OkCancel.
        dialog.EscapeButton = Button("btOkBack", t, tutorial.OkBack);
    }

    static CanvasGroup Page(string name, Transform parent)
    {
        // A page is a plain UI child carrying a CanvasGroup, with nothing else added.
        return Child(name, parent, true).AddComponent<CanvasGroup>();
    }
}
