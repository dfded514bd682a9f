/*
 * Shows one localized map hint and can lift a map element above the dialog while popping in
 * another element. Show records the lifted element's parent so that CloseHelp can put it back and
 * shrink the popped element away. OnDisable runs the close callback once.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formHelpMap : MonoBehaviour
{
    [Header("Editor")]
    public RectTransform Char2;
    public TextMeshProUGUI labelHelp;
    [Header("Runtime")]
    public Transform OldObjectToBringToFrontParent;
    public RectTransform ObjectToBringToFront;
    public RectTransform ObjectToActivate;
    public Action OnClose;

    void Start()
    {

    }

    void Update()
    {

    }
    public void OnDisable()
    {
        // Cleared right after, so a later disable does not run the callback again.
        OnClose?.Invoke();
        OnClose = null;
    }
    public void Show(int Char, string Tag, RectTransform _ObjectToBringToFront = null, RectTransform _ObjectToActivate = null, Action _OnClose = null)
    {
        OnClose = _OnClose;

        // Char2 is hidden on every call and shown again only when Char is 2.
        Char2.gameObject.SetActive(false);

        ObjectToBringToFront = _ObjectToBringToFront;
        ObjectToActivate = _ObjectToActivate;

        if (ObjectToBringToFront != null)
        {
            OldObjectToBringToFrontParent = ObjectToBringToFront.transform.parent;
            // SetParent adds the element as the last child of the dialog's parent, so it draws on
            // top of the dialog.
            ObjectToBringToFront.SetParent(transform.parent);
        }
        if (ObjectToActivate != null)
        {
            ObjectToActivate.gameObject.SetActive(true);
            ObjectToActivate.transform.localScale = new Vector3(0f, 0f, 1);
            ObjectToActivate.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        if (Char == 2)
        {
            Char2.gameObject.SetActive(true);
        }
        labelHelp.text = I2.Loc.LocalizationManager.GetTranslation(Tag);
        Dialogs.ShowDialog(GetComponent<Dialog>());
    }
    public void CloseHelp()
    {
        if (ObjectToBringToFront != null)
        {
            ObjectToBringToFront.SetParent(OldObjectToBringToFrontParent);
        }
        if (ObjectToActivate != null)
        {
            // The element shrinks back and is deactivated only when the tween completes.
            ObjectToActivate.transform.DOScale(new Vector3(0f, 0f, 1), 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                ObjectToActivate.gameObject.SetActive(false);
            });
        }
        Dialogs.CloseDialog(gameObject);
    }
}
