/*
 * Opens and closes pop-up dialogs with a scale, fade or slide animation, a sound and optional
 * darkening overlays. Modals holds the open dialogs in opening order, so the last entry is the
 * topmost. ShowDialog adds a dialog and starts its entry effect, storing that effect on the
 * dialog. CloseDialog reads the stored effect to play the matching exit, then ActivateFocus gives
 * focus back to the new topmost dialog. Both ask Main.main to block UI for the length of the
 * animation.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Dialogs
{
    public static List<Dialog> Modals = new List<Dialog>();
    public static void ShowDialog(GameObject _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }
    public static void ShowDialog(RectTransform _dialog)
    {
        ShowDialog(_dialog.GetComponent<Dialog>());
    }

    /// <summary>
    /// The callbacks are replaced on every call, even when the dialog is already open. In that case
    /// the dialog is only reactivated, with no sound or animation.
    /// </summary>
    public static void ShowDialog(Dialog _dialog, float Delay = 0, ShowDialogEffect Effect = ShowDialogEffect.Fade, Action _OnShow = null, Action _OnClose = null)
    {
        _dialog.OnShow = _OnShow;
        _dialog.OnClose = _OnClose;
        if (Modals.Contains(_dialog))
        {
            _dialog.gameObject.SetActive(true);
        }
        else
        {
            Modals.Add(_dialog);
            _dialog.gameObject.SetActive(true);
            MasterAudio.PlaySound("sfx-dialog-show", 1, null, Delay, null);

            if (_dialog.FocusOnShow != null)
                _dialog.FocusOnShow.Select();

            switch (Effect)
            {
                case ShowDialogEffect.Fade:
                    // Grows from zero width and height to full size over 0.5 s with an overshoot.
                    // OnShow runs only once the scale finishes.
                    _dialog.transform.localScale = new Vector3(0, 0, 1);
                    _dialog.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(Delay).OnComplete(() =>
                    {
                        if (_dialog.OnShow != null)
                            _dialog.OnShow();
                    });
                    _dialog.ShowEffect = ShowDialogEffect.Fade;
                    break;
                case ShowDialogEffect.CanvasGroup:
                    _dialog.GetComponent<CanvasGroup>().alpha = 0;
                    _dialog.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(Delay).OnComplete(() =>
                    {
                        if (_dialog.OnShow != null)
                            _dialog.OnShow();
                    });
                    _dialog.ShowEffect = ShowDialogEffect.CanvasGroup;
                    break;
                case ShowDialogEffect.Move:
                    _dialog.ShowEffect = ShowDialogEffect.Move;
                    // The dialog starts 1200 units below and slides back up by the same amount.
                    // Unlike the other effects, this one uses no Delay.
                    _dialog.transform.Translate(0, -1200, 0);
                    _dialog.transform.DOMoveY(1200, .5f).SetRelative(true).SetEase(Ease.OutBack).OnComplete(() =>
                  {
                      if (_dialog.OnShow != null)
                          _dialog.OnShow();
                  });
                    break;
            }

            if (_dialog.Black != null)
            {
                // The overlay tween begins only after its delay, once the dialog has finished
                // appearing. So it fades up to 0.7 alpha from the zero alpha set on the next line.
                DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, .7f, .2f).SetDelay(0.5f + Delay);
                _dialog.Black.color = new Color(_dialog.Black.color.r, _dialog.Black.color.g, _dialog.Black.color.b, 0);
            }

            if (_dialog.Black2 != null)
            {
                DOTween.ToAlpha(() => _dialog.Black2.color, x => _dialog.Black2.color = x, .7f, .2f).SetDelay(0.5f + Delay);
                _dialog.Black2.color = new Color(_dialog.Black2.color.r, _dialog.Black2.color.g, _dialog.Black2.color.b, 0);
            }

            // The time passed is the full show time. For example, with Delay 1 it is 1.5 seconds.
            Main.main.SetBlockedUITickCount(0.5f + Delay);
        }
    }
    public static void CloseDialog(GameObject _dialog)
    {
        CloseDialog(_dialog.GetComponent<Dialog>());
    }
    /// <summary>
    /// Removal happens at once, before the exit animation, so ActivateFocus at the end already sees
    /// the dialog beneath. Only Black is faded out here, not Black2.
    /// </summary>
    public static void CloseDialog(Dialog _dialog)
    {
        if (Modals.Contains(_dialog))
        {
            Modals.Remove(_dialog);
        }
        if (_dialog.Black != null)
            DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0, .2f);
        if (_dialog.ShowEffect == ShowDialogEffect.CanvasGroup)
        {
            MasterAudio.PlaySound("sfx-dialog-show");
            // In this branch OnClose runs before the dialog is deactivated. In the other two it
            // runs after.
            _dialog.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetDelay(0.2f).OnComplete(() =>
            {
                if (_dialog.OnClose != null)
                    _dialog.OnClose();
                _dialog.gameObject.SetActive(false);
                ActivateFocus();
            });
        }
        else if (_dialog.ShowEffect == ShowDialogEffect.Fade)
        {
            _dialog.transform.DOScale(new Vector3(0, 0, 1), .5f).SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(() =>
            {
                _dialog.gameObject.SetActive(false);
                if (_dialog.OnClose != null)
                    _dialog.OnClose();
                ActivateFocus();
            });
        }
        else
        {
            MasterAudio.PlaySound("sfx-dialog-show");
            // The dialog slides 1000 units down from where it stands. It is shifted 1000 units up
            // again before it is hidden, back where it was shown.
            _dialog.transform.DOMoveY(-1000, .5f).SetRelative(true).SetEase(Ease.InBack).SetDelay(.2f).OnComplete(() =>
            {
                _dialog.transform.Translate(0, 1000, 0);
                _dialog.gameObject.SetActive(false);
                if (_dialog.OnClose != null)
                    _dialog.OnClose();
                ActivateFocus();
            });
        }
        Main.main.SetBlockedUITickCount(.5f);
    }
    public static void ActivateFocus()
    {
        // Does nothing when no dialog is left open or the topmost one has no focus target.
        if (Modals.Count > 0 && Modals[Modals.Count - 1].FocusOnShow)
            Modals[Modals.Count - 1].FocusOnShow.Select();
    }
}
