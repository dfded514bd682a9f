/*
 * Reveals the label's text one character at a time over 2 seconds, easing in and out, by tweening
 * maxVisibleCharacters from 0 up to the text length.
 */
using DG.Tweening;
using UnityEngine;

public class BoxDialogEnding : MonoBehaviour
{
    public TMPro.TextMeshProUGUI label;
    // Start is called before the first frame update
    void Start()
    {
        label.maxVisibleCharacters = 0;
        DOTween.To(() => label.maxVisibleCharacters, x => label.maxVisibleCharacters = x, label.text.Length, 2).SetEase(Ease.InOutSine);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
