/*
 * The "map" scene as the engine would load it: Map with the fields it reads, the scroll view and
 * its Content holding the level buttons 1..120 (each with its "Map" image, stars, label and glow,
 * wired to Click), the conversation screen MapDialogs with its characters, amulet and the finale's
 * talismans, the goals, help, ending and menu dialogs, the player's labels and the map's buttons.
 * The conversation characters are registered as the prefabs MapDialogs loads (DialogChar2..13).
 */
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class MapScene
{
    public static void Build()
    {
        for (int c = 2; c <= 13; c++)
            CharacterPrefab(c);

        GameObject root = Root("Map", true);
        root.AddComponent<Canvas>();
        var map = root.AddComponent<Map>();
        Transform t = root.transform;
        map.labelLevel = Label("labelLevel", t);
        map.ScrollView = (RectTransform)Child("ScrollView", t, true).transform;
        map.Content = (RectTransform)Child("Content", map.ScrollView, true).transform;
        map.ScrollView.gameObject.AddComponent<ScrollRect>().content = map.Content;
        Sprite selected = Sprites("level_selected")[0], flipped = Sprites("level_selected_flipped")[0];
        for (int level = 1; level <= 120; level++)
            LevelButton(level, map.Content, selected, flipped);

        map.btPlay = (RectTransform)Button("btPlay", t, map.Play).transform;
        map.btQuests = (RectTransform)Button("btQuests", t, map.Goals).transform;
        Button("btMenu", t, map.Menu);
        Button("btOptions", t, map.Options);
        Info("labelPlayerLevel", t, PlayerLabelInfo.LevelFormatted);
        Info("labelScore", t, PlayerLabelInfo.Score);
        Info("labelGold", t, PlayerLabelInfo.Gold);

        map.formMenu = Form("formMenu", t);
        var menu = map.formMenu.gameObject.AddComponent<formMenu>();
        Button("btOptions", menu.transform, menu.Options);
        Button("btMainMenu", menu.transform, map.MainMenu);
        Button("btQuitGame", menu.transform, map.QuitGame);
        Button("btClose", menu.transform, map.formMenu.CloseDialog);

        map.formGoals = Goals(t);
        map.formHelpMap = Form("formHelpMap", t).gameObject.AddComponent<formHelpMap>();
        map.formHelpMap.Char2 = (RectTransform)Child("Char2", map.formHelpMap.transform, true).transform;
        map.formHelpMap.labelHelp = Label("labelHelp", map.formHelpMap.transform);
        Button("btClose", map.formHelpMap.transform, map.formHelpMap.CloseHelp);

        map.formEnding = Form("formEnding", t);
        var box = Child("BoxDialogEnding", map.formEnding.transform, true).AddComponent<BoxDialogEnding>();
        box.label = Label("label", box.transform);
        box.label.text = I2.Loc.LocalizationManager.GetTranslation("ending");
        Button("btClose", map.formEnding.transform, map.formEnding.CloseDialog);

        map.MapDialogs = Conversation(t);
        root.SetActive(true);
    }

    static void LevelButton(int level, Transform content, Sprite selected, Sprite flipped)
    {
        GameObject go = Child("MapLevel" + level, content, true);
        ((RectTransform)go.transform).anchoredPosition = new Vector2(level % 2 == 0 ? 150 : -150, 20 * level);
        go.AddComponent<CanvasGroup>();
        var button = go.AddComponent<MapLevel>();
        button.Level = level;
        button.SpriteSelected = selected;
        button.SpriteSelectedFlipped = flipped;
        go.AddComponent<Button>().onClick.AddPersistentListener(button.Click);
        Child("Map", go.transform, true).AddComponent<Image>();
        button.GlowImage = Child("Glow", go.transform, true).AddComponent<Image>();
        button.Star1 = Child("Star1", go.transform, true);
        button.Star2 = Child("Star2", go.transform, true);
        button.Star3 = Child("Star3", go.transform, true);
        button.labelLevel = Label("labelLevel", go.transform);
    }

    static void Info(string name, Transform parent, PlayerLabelInfo info)
    {
        WorldLabel(name, parent).gameObject.AddComponent<PlayerLabel>().Info = info;
    }

    static formGoals Goals(Transform parent)
    {
        Dialog dialog = Form("formGoals", parent);
        Transform t = dialog.transform;
        var goals = dialog.gameObject.AddComponent<formGoals>();
        goals.FrameCanvasGroup = Child("Frame", t, true).AddComponent<CanvasGroup>();
        Transform frame = goals.FrameCanvasGroup.transform;
        goals.ChapterCanvasGroup = Child("Chapter", frame, true).AddComponent<CanvasGroup>();
        goals.labelChapter = Label("labelChapter", goals.ChapterCanvasGroup.transform);
        goals.labelChapterName = Label("labelChapterName", goals.ChapterCanvasGroup.transform);
        goals.labelPercentage = Label("labelPercentage", frame);
        goals.RuneImageBase = Child("RuneImageBase", frame, true).AddComponent<Image>();
        goals.RuneImageBlack = Child("RuneImageBlack", goals.RuneImageBase.transform, true).AddComponent<Image>();
        goals.RuneImage = Child("RuneImage", goals.RuneImageBase.transform, true).AddComponent<Image>();
        goals.RestoredCanvasGroup = Child("Restored", frame, true).AddComponent<CanvasGroup>();
        goals.labelRestored = Label("labelRestored", goals.RestoredCanvasGroup.transform);
        for (int c = 1; c <= 12; c++)
        {
            goals.RunesList.AddRange(Sprites("rune_chapter_" + c.ToString("D2")));
            goals.RunesBaseList.AddRange(Sprites("rune_chapter_" + c.ToString("D2") + "_base"));
        }
        Button("btClose", t, dialog.CloseDialog);
        return goals;
    }

    /// <summary>
    /// The conversation screen: a dialog with its CanvasGroup, the chapter background (a click on
    /// it moves on), the left character, the skip button, the amulet in its frame and the finale's
    /// talismans, active themselves in a row whose container is hidden until the finale.
    /// </summary>
    static MapDialogs Conversation(Transform parent)
    {
        Dialog dialog = Form("MapDialogs", parent);
        GameObject go = dialog.gameObject;
        go.AddComponent<CanvasGroup>();
        var dialogs = go.AddComponent<MapDialogs>();
        dialogs.Background = Child("Background", go.transform, true).AddComponent<Image>();
        Button("btNext", dialogs.Background.transform, dialogs.NextDialog);
        GameObject left = Child("LeftDialog", go.transform, true);
        left.SetActive(false);
        dialogs.LeftDialog = Character(left);
        dialogs.btSkipDialog = (RectTransform)Button("btSkipDialog", go.transform, dialogs.SkipDialog).transform;

        GameObject final = Child("Final", go.transform, true);
        final.SetActive(false);
        Child("Dragon", final.transform, true).AddComponent<Image>();
        Transform row = Child("Talismans", final.transform, true).transform;
        for (int i = 1; i <= 12; i++)
        {
            string name = "talisman_" + i.ToString("D2");
            dialogs.AmuletList.AddRange(Sprites(name));
            Image talisman = Child(name, row, true).AddComponent<Image>();
            talisman.sprite = dialogs.AmuletList[i - 1];
            talisman.gameObject.AddComponent<TalismanFinal>();
            dialogs.TalismanList.Add(talisman);
        }

        GameObject frame = Child("AmuletFrame", go.transform, true);
        frame.AddComponent<Image>();
        frame.SetActive(false);
        dialogs.Amulet = Child("Amulet", frame.transform, true).AddComponent<Image>();
        return dialogs;
    }

    /// <summary>
    /// A character panel: the CanvasGroup of the whole panel, its picture and the speech box (a
    /// CanvasGroup of its own) with the text.
    /// </summary>
    static MapDialog Character(GameObject go)
    {
        var character = go.AddComponent<MapDialog>();
        character.CanvasGroup = go.AddComponent<CanvasGroup>();
        Child("Char", go.transform, true).AddComponent<Image>();
        character.CanvasGroupDialog = Child("Dialog", go.transform, true).AddComponent<CanvasGroup>();
        character.labelText = Label("labelText", character.CanvasGroupDialog.transform);
        return character;
    }

    /// <summary>A right-hand character as its prefab is saved: inactive, the last one with its Liquify effect on its root.</summary>
    static void CharacterPrefab(int c)
    {
        GameObject prefab = Resources.Prefab("DialogChar" + c);
        prefab.AddComponent<RectTransform>();
        prefab.SetActive(false);
        Character(prefab);
        if (c == 13)
            prefab.AddComponent<_2dxFX_Liquify>();
    }
}
