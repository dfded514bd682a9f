/*
 * Holds a dialog's settings and callbacks for the static Dialogs helper. ShowDialog fills in
 * ShowEffect, OnShow and OnClose, and CloseDialog reads them back.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    [Header("Editor")]
    public Image Black;
    public Image Black2;
    public Button EscapeButton;
    public Button OkButton;
    public Selectable FocusOnShow;
    [Header("Runtime")]
    public ShowDialogEffect ShowEffect;
    public Action OnShow;
    public Action OnClose;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Can be wired to a button so the dialog closes itself with its stored exit effect.
    /// </summary>
    public void CloseDialog()
    {
        Dialogs.CloseDialog(this);
    }
}
