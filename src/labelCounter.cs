/*
 * Displays a number on a TextMeshPro label and counts smoothly from the old value to a new one
 * each time Value is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class labelCounter : MonoBehaviour
{
    private float _oldvalue;
    private float _value;
    private Tweener _counting;
    public float Value
    {
        set
        {
            _oldvalue = _value;
            _value = value;
            // The first assignment is written straight to the label with no animation.
            if(!Started)
            {
                Started = true;
                updatelabel(_value);
            }
            else
            if(_oldvalue!= _value)
            {
                // Counts from the old value to the new one over 1 second, rewriting the label on
                // every step. A count still running is stopped where it stands first.
                _counting.Kill();
                _counting = DOTween.To(() => _oldvalue, x =>
{
    _value = x;
    updatelabel(_value);
}, _value, 1);



            }
           
        }
    }
    void updatelabel(float _value)
    {
        // With an empty StringFormat the value is rounded up. For example, 2.3 shows as "3".
        if (StringFormat != "")
        {
            label.text = string.Format(StringFormat, _value);
        }
        else
            label.text = Mathf.CeilToInt(_value).ToString();

    }
    public TextMeshPro label;
    public string StringFormat;
    bool Started;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
