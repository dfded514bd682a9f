/*
 * Shows one conversation panel. The outer CanvasGroup fades the whole panel in and out, while
 * CanvasGroupDialog fades the text box, whose localized text is then revealed character by
 * character.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapDialog : MonoBehaviour {
    public TextMeshProUGUI labelText;
    public CanvasGroup CanvasGroup;
    public CanvasGroup CanvasGroupDialog;
    public bool Visible;

    void Awake() {}
    void Update() {

    }

    public void Show(string Tag, float _Time = 1) {
      gameObject.SetActive(true);
      // Fades in only when the panel is not already visible, so consecutive lines keep the panel
      // on screen without a flash.
      if (!Visible) {
        CanvasGroup.alpha = 0;
        CanvasGroup.DOFade(1, _Time);
      }
      Visible = true;

      // An empty tag hides the text box at once; otherwise characters are revealed at 100 per
      // second.
      if (Tag != "") {
        CanvasGroupDialog.DOFade(1, 1f);
        labelText.text = I2.Loc.LocalizationManager.GetTranslation(Tag);
        labelText.maxVisibleCharacters = 0;
        labelText.DOMaxVisibleCharacters(labelText.text.Length, 100).SetSpeedBased().SetEase(Ease.InSine);
      }
      else {
        CanvasGroupDialog.alpha = 0;
      }

    }

    public void Hide(float _Time = 1) {
      // The object is deactivated only after the fade completes; the next Show fades in again.
      Visible = false;
      CanvasGroup.DOFade(0, _Time).OnComplete(()=>{
            gameObject.SetActive(false);
      });
    }

    public void HideDialog() {
      CanvasGroupDialog.DOFade(0, 1f);
    }


}
