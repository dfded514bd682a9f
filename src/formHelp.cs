/*
 * Shows a chain of localized help texts one at a time and calls onCompleted once the last one is
 * closed. Each Show displays the first remaining tag, and CloseHelp either reopens with the rest
 * or finishes. OnDisable returns the hint arrow and the help tokens to the Board layer and empties
 * HelpTokens.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formHelp : MonoBehaviour
{
    public TextMeshProUGUI labelHelp;
    public Action onCompleted;
    public List<Token> HelpTokens = new List<Token>();
    public List<string> Tags = new List<string>();
    private int CurrentChar;

    public RectTransform Char2;
    public Toggle ShowHelp;
    public RectTransform formSkip;

    void Start()
    {

    }

    void Update()
    {

    }
    public void OnDisable()
    {
        LevelInterface.instance.HintArrow.gameObject.layer = LayerMask.NameToLayer("Board");
        foreach (Token _token in HelpTokens)
        {
            _token.gameObject.layer = LayerMask.NameToLayer("Board");
        }
        HelpTokens.Clear();
    }
    public void Show(int Char, string[] _Tags, float X, float Y, Action _onCompleted)
    {
        ShowHelp.isOn = Main.main.Player.SaveData.ShowHelp;

        CurrentChar = Char;
        Tags.Clear();
        Tags.AddRange(_Tags);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(145 + X, Y);
        onCompleted = _onCompleted;
        // _Tags needs at least one entry. The shown tag is removed so that CloseHelp can tell what
        // remains.
        labelHelp.text = I2.Loc.LocalizationManager.GetTranslation(Tags[0]);

        Tags.RemoveAt(0);
        Dialogs.ShowDialog(GetComponent<Dialog>(), 0, ShowDialogEffect.CanvasGroup);
    }
    public void CloseHelp()
    {
        if (Tags.Count > 0)
        {
            MasterAudio.PlaySound("sfx-click");
            // ToArray makes a copy first, which matters because Show clears Tags before reading
            // from its argument. Show adds 145 to X again, so it is taken off here.
            Show(CurrentChar, Tags.ToArray(), transform.localPosition.x - 145, transform.localPosition.y, onCompleted);
        }
        else
        {
            // The toggle's state is stored only when the last tag is closed.
            Main.main.Player.SaveData.ShowHelp = ShowHelp.isOn;
            Dialogs.CloseDialog(gameObject);
            onCompleted?.Invoke();
        }
    }
    public void DisableTutorial()
    {
        // The toggle is turned off as well, so CloseHelp writes false and any following Show reads
        // false back into it.
        ShowHelp.isOn = false;
        Main.main.Player.SaveData.ShowHelp = false;
        CloseHelp();
    }
}
