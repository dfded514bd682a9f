/*
 * Runs a story conversation screen. Show loads a chapter background, builds the right-hand
 * character from resources, opens the dialog and queues the given lines. Each NextDialog call then
 * does one of four things: plays a pending amulet flight, shows the next queued line, starts the
 * ending character parade, or closes the screen. ActiveDialog holds the line on screen so its
 * amulet can play before the queue moves on. With background 13 the screen runs the finale
 * instead: talismans fly into place, the lines play, and then every character appears in turn.
 * Closing records DialogTag in the player's save data and saves.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapDialogs : MonoBehaviour
{
    [Header("Editor")]
    public MapDialog LeftDialog;
    public Image Background;
    public RectTransform btSkipDialog;

    [Header("Runtime")]
    public MapDialog RightDialog;
    public System.Action OnClose;
    public string DialogTag;
    /// <summary>
    /// Lines still to show, in order; ShowDialog removes each line as it is displayed, so an empty
    /// list means the conversation has ended.
    /// </summary>
    public List<MapDialogInfo> MapDialogsList = new List<MapDialogInfo>();
    private MapDialogInfo ActiveDialog;

    //Final
    public List<Sprite> AmuletList = new List<Sprite>();
    /// <summary>
    /// Finale slots: every entry but the last drops in as a staggered group and the last arrives
    /// alone. The first entry's grandparent is the container that AnimateGameEnd switches on.
    /// </summary>
    public List<Image> TalismanList = new List<Image>();
    public Image Amulet;
    public bool GameEnding;
    /// <summary>
    /// While true, NextDialog ignores clicks so the finale animations cannot be cut short.
    /// </summary>
    public bool GameEndingCannotSkip;

    void Start()
    {
   
    }

    private void Update()
    {
    }

    /// <summary>
    /// Must run before NextDialog, because it fills the queue and creates RightDialog. The
    /// background name is zero-padded below 10: _Background 7 loads "Backgrounds/chapter_07" and 12
    /// loads "Backgrounds/chapter_12".
    /// </summary>
    public void Show(int _Background, int _Level, MapDialogInfo[] _Dialogs, System.Action _OnClose = null)
    {
        DialogTag = "dialog" + _Level;
        MapDialogsList.Clear();
        MapDialogsList.AddRange(_Dialogs);
        OnClose = _OnClose; 

        if (_Background == 13) //Portal
            Background.sprite = Instantiate(Resources.Load<Sprite>("Backgrounds/portal"));
        else
            Background.sprite = Instantiate(Resources.Load<Sprite>("Backgrounds/chapter" + (_Background < 10 ? "_0" + _Background : "_" + _Background)));
        
        // Only the first line whose Char is not 1 chooses the right-hand character, because
        // RightDialog is no longer null after that call.
        foreach (var item in _Dialogs)
        {
            if (item.Char != 1 && RightDialog == null)
                ShowRightChar(item.Char);
        }

        // Background 13 hides the skip button and starts the finale instead of the first line.
        if (_Background == 13)
        {
            //Boss             
            btSkipDialog.gameObject.SetActive(false);
            GameEnding = true;

            // The callback runs once the dialog has opened; the coroutine is started on Main.main,
            // so that object owns it.
            Dialogs.ShowDialog(GetComponent<Dialog>(), 0, ShowDialogEffect.CanvasGroup, () =>
            {
                Main.main.StartCoroutine(AnimateGameEnd());
            });

        }
        else
        {
            Dialogs.ShowDialog(GetComponent<Dialog>(), 0, ShowDialogEffect.CanvasGroup, () =>
            {
                Main.main.StartCoroutine(ShowDialog(MapDialogsList[0]));
            });
        }
    }

    void ShowRightChar(int Char)
    {
        if (RightDialog != null)
            Destroy(RightDialog.gameObject);

        // Any earlier right character is destroyed first, so only one exists at a time.
        RightDialog = Instantiate(Resources.Load<MapDialog>("DialogChar" + Char));
        RightDialog.transform.SetParent(Background.transform);
        RightDialog.CanvasGroupDialog.alpha = 0;
        RightDialog.GetComponent<CanvasGroup>().alpha = 0;

        // Sets a vertical anchor offset per character; numbers not listed keep the prefab's own
        // position.
        switch (Char)
        {
            case 2:
            case 3:
            case 4:
            case 5:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                RightDialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(RightDialog.GetComponent<RectTransform>().anchoredPosition.x, -182);
                break;
            case 6:
                RightDialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(RightDialog.GetComponent<RectTransform>().anchoredPosition.x, -27);
                break;
            case 13:
                // Character 13 fades in from a distorted look: TurnToLiquid starts at 0.172 and
                // tweens to 0 over one second.
                _2dxFX_Liquify liquify = RightDialog.GetComponentInChildren<_2dxFX_Liquify>();
                liquify.TurnToLiquid = 0.172f;//Espectro normal
                DOTween.To(() => liquify.TurnToLiquid, x => liquify.TurnToLiquid = x, 0f, 1).SetEase(Ease.InOutSine);
                
                MasterAudio.PlaySound("death_show");
                RightDialog.GetComponent<RectTransform>().anchoredPosition = new Vector2(RightDialog.GetComponent<RectTransform>().anchoredPosition.x, -184.35f);
                break;
        }
    }

    IEnumerator AnimateGameEnd()
    {
        // Locks clicks until the final step below, once the first line has started.
        GameEndingCannotSkip = true;
        TalismanList[0].transform.parent.parent.gameObject.SetActive(true);
        LeftDialog.Show("", 1);
        // Flies talisman_12 across the screen; AnimateAmulet does not advance the dialog for this
        // name, so this coroutine keeps control.
        StartCoroutine(AnimateAmulet("talisman_12"));

        foreach (Image item in TalismanList)
        {
            item.gameObject.transform.localScale = Vector3.zero;
        }

        yield return new WaitForSeconds(4);

        //Os amuletos que já se juntaram em volta do dragao
        float timeToDrop = 0;
        Image _talisman = null;

        // Skips the last talisman and gives each one a delay one second longer than the previous
        // one. For example, with four talismans three drop at delays 0, 1 and 2, timeToDrop ends
        // at 3, and the wait below is 5 seconds.
        for (int i = 0; i < TalismanList.Count - 1; i++)
        {
            _talisman = TalismanList[i];
            Vector2 moveto = _talisman.GetComponent<RectTransform>().anchoredPosition;
            AmuletFinalPos(moveto, _talisman, timeToDrop);
            timeToDrop++;
        }
        
        yield return new WaitForSeconds(timeToDrop + 2);
        //O amuleto que lhe falta a ele 
        _talisman = TalismanList.Last();
        Vector2 moveto_ = _talisman.GetComponent<RectTransform>().anchoredPosition;

        _talisman.transform.gameObject.SetActive(true);
        _talisman.transform.localScale = Vector3.zero;
        // Starts from the same point AnimateAmulet flies the amulet to, so the talismans seem to
        // come out of where it landed.
        _talisman.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-420, 40);

        _talisman.transform.DOScale(Vector3.one * 1.2f, 1).SetEase(Ease.OutBack);
        // Spins two full turns over 3 seconds; FastBeyond360 is needed for DOTween to rotate past
        // 360 degrees.
        _talisman.transform.DOLocalRotate(new Vector3(0, 0, 2 * 360), 3, RotateMode.FastBeyond360).SetEase(Ease.InOutBack) ;

        _talisman.transform.GetComponent<RectTransform>().DOAnchorPos(moveto_, 3).SetEase(Ease.OutBack).SetDelay(0.3f).OnStart(() =>{            
            MasterAudio.PlaySound("sfx-ingredient-go");
        });

        // Shrinks back to its stored scale at 2.3 seconds, close to the end of the 3-second move
        // that starts at 0.3 seconds.
        _talisman.transform.DOScale(_talisman.GetComponent<TalismanFinal>().originalScale, 1).SetEase(Ease.InBack).SetDelay(2 + 0.3f).OnComplete(() => {
            MasterAudio.PlaySound("sfx_finalimpact");
        });

        yield return new WaitForSeconds(4);

        //jamuletback
        TalismanList[0].transform.parent.SetSiblingIndex(TalismanList[0].transform.parent.GetSiblingIndex() - 1);

        MasterAudio.PlaySound("death_show");
        StartCoroutine(ShowDialog(MapDialogsList[0]));

        _2dxFX_Liquify liquify = RightDialog.GetComponentInChildren<_2dxFX_Liquify>();
        liquify.TurnToLiquid = 0.172f;//Espectro normal
        // The right character then fades back to normal over 3 seconds. The click lock is released
        // only after the first line is on screen.
        DOTween.To(() => liquify.TurnToLiquid, x => liquify.TurnToLiquid = x, 0f, 3).SetEase(Ease.InOutSine);
        GameEndingCannotSkip = false;
    }

    /// <summary>
    /// One staggered drop: grows to 0.7 at _delay, moves from the shared start point at _delay +
    /// 0.3 for 3 seconds, then settles to originalScale at _delay + 2.3.
    /// </summary>
    void AmuletFinalPos(Vector2 pos, Image _talisman, float _delay = 0)
    {
        _talisman.transform.gameObject.SetActive(true);
        _talisman.transform.localScale = Vector3.zero;
        _talisman.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-420, 40);
        _talisman.transform.DOScale(Vector3.one * 0.7f, 1).SetEase(Ease.OutBack).SetDelay(_delay);

        _talisman.transform.GetComponent<RectTransform>().DOAnchorPos(pos, 3).SetEase(Ease.OutBack).SetDelay(_delay + 0.3f).OnStart(() => {
            MasterAudio.PlaySound("sfx-ingredient-go");
        });

        _talisman.transform.DOScale(_talisman.GetComponent<TalismanFinal>().originalScale, 1).SetEase(Ease.InBack).SetDelay(2 + _delay + 0.3f).OnComplete(() => {
            MasterAudio.PlaySound("sfx_stonehit");
        });
    }

    public void OnDisable()
    {
       // Clears the right character so the next Show builds a fresh one.
       Destroy(RightDialog?.gameObject);
       RightDialog = null;
    }

    public void NextDialog()
    {
        // Clicks are ignored while an amulet flies.
        if (GameEndingCannotSkip || Amulet.transform.parent.gameObject.activeSelf)
            return;

        MasterAudio.PlaySound("sfx-click");

        // A pending amulet plays before the next line. Clearing it makes the following call move
        // on, and AnimateAmulet calls NextDialog itself when it ends.
        if (ActiveDialog.Amulet != "")
        {
            StartCoroutine(AnimateAmulet(ActiveDialog.Amulet));
            ActiveDialog.Amulet = "";
            return;
        }
        
        if (MapDialogsList.Count > 0)
        {
            StartCoroutine(ShowDialog(MapDialogsList[0]));
            return;
        }
        // Reached only once the queue is empty. The lock is set so clicks cannot interrupt the
        // parade.
        if (GameEnding)
        {
            GameEndingCannotSkip = true;
            StartCoroutine(AnimateFinalEndingChars());
            return;
        }
        SkipDialog();
    }

    IEnumerator AnimateFinalEndingChars()
    {
        MasterAudio.PlaySound("death_show");
        // Reverses the entrance: the character distorts from 0 to 0.172 over 2 seconds while it
        // hides over 3.
        _2dxFX_Liquify liquify = RightDialog.GetComponentInChildren<_2dxFX_Liquify>();
        liquify.TurnToLiquid = 0;
        DOTween.To(() => liquify.TurnToLiquid, x => liquify.TurnToLiquid = x, 0.172f, 2);

        RightDialog.Hide(3);

        yield return new WaitForSeconds(3.5f);

        // Characters 2 to 12 each get the same two-second cycle: a 0.4-second fade-in, held for 1
        // second, hidden over 1 second, then a 1-second gap. The last gap is 1.5 seconds.
        ShowRightChar(2);
        RightDialog.Show("", 0.4f);

        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(3);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(4);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(5);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(6);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(7);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(8);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(9);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(10);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(11);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1f);

        ShowRightChar(12);
        RightDialog.Show("", 0.4f);
        MasterAudio.PlaySound("sfx-ingredient-go");

        yield return new WaitForSeconds(1);
        RightDialog.Hide(1);
        yield return new WaitForSeconds(1.5f);

        // The screen closes here; the lock stays set, so clicks never reach it again.
        SkipDialog();

    }

    IEnumerator AnimateAmulet(string amulet)
    {        
        // Hides both speech bubbles while the amulet flies.
        LeftDialog.HideDialog();
        RightDialog.HideDialog();
        Amulet.transform.parent.gameObject.SetActive(true);
        Amulet.sprite = GetSprite(amulet);

        // Tints the amulet's frame per talisman; a name not listed keeps whatever tint the frame
        // already had.
        switch (amulet)
        {
            case "talisman_01":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(3, 235, 0, 255);
                break;
            case "talisman_02":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(215, 123, 9, 255);
                break;
            case "talisman_03":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(44, 168, 235, 255);
                break;
            case "talisman_04":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(70, 76, 47, 255);
                break;
            case "talisman_05":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(100, 143, 183, 255);
                break;
            case "talisman_06":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(66, 145, 64, 255);
                break;
            case "talisman_07":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(118, 182, 197, 255);
                break;
            case "talisman_08":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(149, 157, 117, 255);
                break;
            case "talisman_09":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(202, 93, 94, 255);
                break;
            case "talisman_10":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(193, 104, 3, 255);
                break;
            case "talisman_11":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(208, 216, 219, 255);
                break;
            case "talisman_12":
                Amulet.transform.parent.GetComponent<Image>().color = new Color32(208, 216, 219, 255);
                break;
        }

        // The frame grows in at (393, -62) for 1 second, waits 1 second, flies to (-420, 40) over
        // 3 seconds and shrinks during the last second. The drop sound plays at 2.5 seconds, and
        // the frame is switched off 3 seconds after leaving.
        Amulet.transform.parent.localScale = Vector3.zero;
        Amulet.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(393, -62);
        Amulet.transform.parent.DOScale(Vector3.one, 1).SetEase(Ease.OutBack);
        MasterAudio.PlaySound("sfx-magic-ready");

        yield return new WaitForSeconds(1);

        MasterAudio.PlaySound("sfx-ingredient-go");
        Amulet.transform.parent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-420, 40), 3).SetEase(Ease.InOutBack);
        Amulet.transform.parent.DOScale(Vector3.zero, 1).SetEase(Ease.InBack).SetDelay(2);

        yield return new WaitForSeconds(2.5f);
        MasterAudio.PlaySound("sfx_drop_ingredient");

        yield return new WaitForSeconds(0.5f);

        Amulet.transform.parent.gameObject.SetActive(false);
        
        // For talisman_12, AnimateGameEnd decides what follows.
        if (amulet != "talisman_12")
            NextDialog();
    }

    /// <summary>
    /// Returns null when no sprite has that name; SingleOrDefault throws if two sprites share it.
    /// </summary>
    private Sprite GetSprite(string amulet) => AmuletList.SingleOrDefault(s => s.name == amulet);

    public void SkipDialog()
    {
        // Records this screen as seen under "dialog" plus the level number set in Show.
        Main.main.Player.SaveData.PlayerDialog.Dialogs.Add(DialogTag);
        DOTweenModuleUI.DOFade(LeftDialog.CanvasGroupDialog, 0, 0.3f);
        DOTweenModuleUI.DOFade(RightDialog.CanvasGroupDialog, 0, 0.3f);
        DOTweenModuleUI.DOFade(RightDialog.GetComponent<CanvasGroup>(), 0, 0.5f);

        // The character fades start together; the left one waits 0.5 seconds, and its completion
        // closes the screen and then calls OnClose.
        DOTweenModuleUI.DOFade(LeftDialog.GetComponent<CanvasGroup>(), 0, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {        
            Dialogs.CloseDialog(gameObject);     
            if (OnClose != null)       
                OnClose.Invoke();
        });

        // Saving runs at once, before the fades finish.
        Main.main.Save();
        Main.main.SetBlockedUITickCount(2);

    }

    /// <summary>
    /// Makes the line active and removes its first matching entry from the queue, so NextDialog
    /// always shows element 0 next.
    /// </summary>
    public IEnumerator ShowDialog(MapDialogInfo mapDialogInfo)
    {
        ActiveDialog = mapDialogInfo;
        MapDialogsList.Remove(mapDialogInfo);

        // Makes sure both characters are shown before one of them speaks.
        if (!LeftDialog.gameObject.activeSelf)
            LeftDialog.Show("", 1);
        if (!RightDialog.gameObject.activeSelf)
            RightDialog.Show("", 1);
            
        // Char 1 speaks on the left and the right bubble hides; any other Char speaks on the
        // right.
        if (mapDialogInfo.Char == 1)
        {
            LeftDialog.Show(mapDialogInfo.Tag, 1);
            RightDialog.HideDialog();
        }
        else
        {
            if (!LeftDialog.gameObject.activeSelf)
            {
                // If the left character was inactive, it is shown with its bubble made invisible,
                // so only the character appears.
                LeftDialog.Show("", 1);
                LeftDialog.CanvasGroupDialog.alpha = 0;
            }
            else 
                LeftDialog.HideDialog();

            RightDialog.Show(mapDialogInfo.Tag, 1);           
        }
        // Waits one frame; callers do not rely on the result.
        yield return null;
    }
}
