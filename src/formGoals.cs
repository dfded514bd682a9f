/*
 * Shows the player's current chapter with its localized name and a percentage, plus a rune image
 * filled in proportion to the runes found within that chapter. Show picks the chapter from save
 * data, fills the labels and sprites, and opens the dialog; it can also fade the frame in and type
 * the text out. ShowCompleted plays a sound, calls Show, then runs the completion sequence, which
 * moves the rune, reveals the restored text, clears ReadyToShowGoals, saves and closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formGoals : MonoBehaviour
{
    public Image RuneImageBase;
    public Image RuneImageBlack;
    public Image RuneImage;
    public List<Sprite> RunesList = new();
    public List<Sprite> RunesBaseList = new();
    [Header("Editor")]
    public TextMeshProUGUI labelChapter;
    public TextMeshProUGUI labelChapterName;
    public TextMeshProUGUI labelPercentage;
    public CanvasGroup FrameCanvasGroup;
    public CanvasGroup ChapterCanvasGroup;
    public CanvasGroup RestoredCanvasGroup;
    public TextMeshProUGUI labelRestored;
    [Header("Runtime")]
    public int ActiveChapter;
    /// <summary>
    /// Set by the completion sequence so that closing the dialog afterwards makes OnDisable call
    /// Map.instance.CheckDialogs.
    /// </summary>
    public bool NeedCheckDialogs;

    void Start()
    {

    }
    void Update()
    {

    }
    private void OnDisable()
    {
        if (NeedCheckDialogs)
        {
            Map.instance.CheckDialogs();
        }
    }
    public void Show(bool _AnimateShow = false)
    {
        // The frame stays invisible unless save data marks the goals as ready to show. AnimateShow
        // zeroes the alpha and fades it in regardless.
        FrameCanvasGroup.alpha = (Main.main.Player.SaveData.ReadyToShowGoals ? 1 : 0);

        ActiveChapter = CalculateActiveChapter();
        UpdateChapterInfo();
        Dialogs.ShowDialog(GetComponent<Dialog>());
        if (_AnimateShow)
        {
            StartCoroutine(AnimateShow());
        }
    }
    void UpdateChapterInfo()
    {
        labelChapter.text = LocalizationManager.GetTranslation("chap_" + ActiveChapter);
        labelChapterName.text = LocalizationManager.GetTranslation("chap_" + ActiveChapter + "_goal");

        // Progress counts only within the active chapter: runes found beyond the previous
        // chapter's total, divided by the runes this chapter adds. Example: if RunesUntilChapter
        // gives 10 for the previous chapter and 25 for this one, and 16 runes are found, then
        // (16-10)/(25-10) = 0.4, giving a fill of 0.4 and 40%. The clamp keeps the result within
        // 0..1, and with no runes found it stays 0.
        float _Percentage = 0;
        if (Main.main.Player.SaveData.RunesFound > 0)
        {
            _Percentage = Mathf.Clamp((Main.main.Player.SaveData.RunesFound - RuneStone.RunesUntilChapter(ActiveChapter - 1)) / (RuneStone.RunesUntilChapter(ActiveChapter) - RuneStone.RunesUntilChapter(ActiveChapter - 1)), 0f, 1f);
        }
        RuneImageBase.sprite = RunesBaseList[ActiveChapter - 1];
        RuneImage.sprite = RunesList[ActiveChapter - 1];
        RuneImageBlack.sprite = RunesList[ActiveChapter - 1];
        RuneImage.fillAmount = _Percentage;
        // Rounded up, so 0.401 shows as 41% and any progress above zero shows at least 1%.
        labelPercentage.SetText("{0}%", Mathf.CeilToInt(_Percentage * 100));
    }
    public int CalculateActiveChapter()
    {
        if (Main.main.Player.SaveData.UnlockedLevel <= 11 && !Main.main.Player.SaveData.GoalsCompleted.Contains(11.ToString())) return 1;
        if (Main.main.Player.SaveData.UnlockedLevel <= 21 && !Main.main.Player.SaveData.GoalsCompleted.Contains(21.ToString())) return 2;
        if (Main.main.Player.SaveData.UnlockedLevel <= 31 && !Main.main.Player.SaveData.GoalsCompleted.Contains(31.ToString())) return 3;
        if (Main.main.Player.SaveData.UnlockedLevel <= 41 && !Main.main.Player.SaveData.GoalsCompleted.Contains(41.ToString())) return 4;
        if (Main.main.Player.SaveData.UnlockedLevel <= 51 && !Main.main.Player.SaveData.GoalsCompleted.Contains(51.ToString())) return 5;
        if (Main.main.Player.SaveData.UnlockedLevel <= 61 && !Main.main.Player.SaveData.GoalsCompleted.Contains(61.ToString())) return 6;
        if (Main.main.Player.SaveData.UnlockedLevel <= 71 && !Main.main.Player.SaveData.GoalsCompleted.Contains(71.ToString())) return 7;
        if (Main.main.Player.SaveData.UnlockedLevel <= 81 && !Main.main.Player.SaveData.GoalsCompleted.Contains(81.ToString())) return 8;
        if (Main.main.Player.SaveData.UnlockedLevel <= 91 && !Main.main.Player.SaveData.GoalsCompleted.Contains(91.ToString())) return 9;
        if (Main.main.Player.SaveData.UnlockedLevel <= 101 && !Main.main.Player.SaveData.GoalsCompleted.Contains(101.ToString())) return 10;
        if (Main.main.Player.SaveData.UnlockedLevel <= 111 && !Main.main.Player.SaveData.GoalsCompleted.Contains(111.ToString())) return 11;
        return 12;        
    }
    public IEnumerator AnimateShow(float _Delay = 0.5f)
    {
        // Text is hidden by its visible character count first. Then the frame fades in and the
        // labels are typed out one after another.
        FrameCanvasGroup.alpha = 0;
        labelChapterName.maxVisibleCharacters = 0;
        labelPercentage.maxVisibleCharacters = 0;
        yield return new WaitForSeconds(_Delay);
        FrameCanvasGroup.DOFade(1, 1f);
        yield return new WaitForSeconds(1f);
        labelChapterName.DOMaxVisibleCharacters(labelChapterName.text.Length, 1);
        yield return new WaitForSeconds(1f);
        labelPercentage.DOMaxVisibleCharacters(labelPercentage.text.Length, 0.3f);
    }
    public void ShowCompleted()
    {
        MasterAudio.PlaySound("sfx-objectivecompleted");
        Show();
        // Started on Main.main, so the coroutine runs on that object rather than on this form.
        Main.main.StartCoroutine(AnimateShowCompleted());

    }
    public IEnumerator AnimateShowCompleted()
    {
        labelRestored.text = LocalizationManager.GetTranslation("chap_" + ActiveChapter + "_completed");
        labelRestored.maxVisibleCharacters = 0;
        NeedCheckDialogs = true;
        RestoredCanvasGroup.alpha = 0;
        yield return new WaitForSeconds(1);

        //Fade goals title
        ChapterCanvasGroup.DOFade(0, 1f);
        yield return new WaitForSeconds(1f);

        //Move rune stone
        RuneImageBase.GetComponent<RectTransform>().DOAnchorPosY(-44, 0.5f);
        yield return new WaitForSeconds(0.5f);
        RestoredCanvasGroup.DOFade(1, 0.3f);
        yield return new WaitForSeconds(0.3f);

        //Show label restored
        labelRestored.DOMaxVisibleCharacters(labelRestored.text.Length, 1f);
        yield return new WaitForSeconds(2f);
        FrameCanvasGroup.DOFade(0, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // The rune is put back at its resting height, the title shown and the restored group
        // hidden, so the next Show starts from the normal layout. Clearing ReadyToShowGoals before
        // saving keeps the frame hidden on later opens.
        RuneImageBase.GetComponent<RectTransform>().anchoredPosition = new Vector2(RuneImageBase.GetComponent<RectTransform>().anchoredPosition.x, -172);
        ChapterCanvasGroup.alpha = 1;
        RestoredCanvasGroup.alpha = 0;
        Main.main.Player.SaveData.ReadyToShowGoals = false;
        Main.main.Save();
        GetComponent<Dialog>().CloseDialog();
    }
}
