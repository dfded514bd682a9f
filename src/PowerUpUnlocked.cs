/*
 * Pop-up for a newly available power-up: Show sets its localized text, picks one of two character
 * images, and places the panel and an arrow near that power-up. The arrow fades in late, and the
 * panel opens as a dialog. Close removes it from the modal list and hides it after a short tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpUnlocked : MonoBehaviour
{
    public TMPro.TextMeshProUGUI labelText;
    public GameObject Char3;
    public GameObject Char2;
    public Image Arrow;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Char 2 or 3 shows that character, and any other value hides both. Dreamcatcher uses fixed
    /// positions and ignores the offsets. Other power-ups place the panel 250 units below their bar
    /// entry, so LevelPowerUpBar.instance must exist and hold that power-up. The offsets move the
    /// arrow relative to where it already is.
    /// </summary>
    public void Show(string helpTag, LevelPowerUps powerup, int Char, float ArrowOffSetY = 0, float ArrowOffSetX = 0)
    {
        labelText.text = I2.Loc.LocalizationManager.GetTranslation(helpTag);

        Char2.gameObject.SetActive(Char == 2);
        Char3.gameObject.SetActive(Char == 3);


        if (powerup == LevelPowerUps.Dreamcatcher)
        {
            transform.position = new Vector3(transform.position.x, -470, transform.position.z);
            Arrow.transform.localPosition = new Vector3(470,-110,-10);
        }
        else
        {
            Arrow.transform.Translate(ArrowOffSetX, ArrowOffSetY, 0);
            transform.position = new Vector3(transform.position.x,
                LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position.y - 250, transform.position.z);
        }
        // The arrow starts invisible and fades to opaque over 0.5 s, starting 2.5 s after Show.
        Arrow.color = new Color(1,1,1,0);
        DOTween.ToAlpha(() => Arrow.color, x => Arrow.color = x, 1, 0.5f).SetDelay(2.5f);

        Dialogs.ShowDialog(gameObject.GetComponent<Dialog>(), 2);
    }

    
    public void Close()
    {

        Dialogs.Modals.Remove(gameObject.GetComponent<Dialog>());
        DOTween.ToAlpha(() => Arrow.color, x => Arrow.color = x, 0, 0.1f).OnComplete(() =>
         {
             gameObject.SetActive(false);

         });

    }
}
