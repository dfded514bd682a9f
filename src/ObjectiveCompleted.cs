/*
 * A goal icon with a count label that pops in from zero scale after a given delay; Hide shrinks it
 * to zero again.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveCompleted : MonoBehaviour
{
    public Image spriteObjective;
    public TextMeshProUGUI labelQtde;
    public int Total;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Show(Sprite _sprite, float _delay, int _total, int _gold, string Name = "")
    {
        spriteObjective.sprite = _sprite;
        gameObject.transform.localScale = new Vector3(0, 0, 1);
        gameObject.SetActive(true);

        // The delay lets the caller stagger several goals, for example 0, 0.2 and 0.4 seconds for
        // three goals.
        transform.DOScale(Vector3.one, 0.2f).SetDelay(_delay).SetEase(Ease.InOutBack);
        Total = _total;
        // With a total of 12 the label reads " x12".
        labelQtde.text = " x" + Total.ToString();
    }

    public void Hide()
    {
        // Only the scale changes; the object stays active, so Show can pop it in again.
        gameObject.transform.localScale = new Vector3(0, 0, 1);

    }
}
