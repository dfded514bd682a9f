/*
 * Reveals the ingredient name letter by letter each time the object is enabled, counting visible
 * characters from 0 up to the text length over 0.5 seconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IngredientNameEffect : MonoBehaviour {
	public TextMeshProUGUI label;

	// Use this for initialization
	void Start () {
		
	}

	void OnEnable () {

		label.maxVisibleCharacters = 0;
		DOTween.To(()=> label.maxVisibleCharacters, x=> label.maxVisibleCharacters = x, label.text.Length, 0.5f).SetEase(Ease.InOutSine);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
