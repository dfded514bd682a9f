/*
 * Shows a number in a TextMesh Pro label that counts toward each new target through a DOTween
 * tween instead of jumping. SetValue restarts the tween from the value currently shown, and
 * FixedUpdate keeps the label in sync while it runs.
 */
using System;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using TMPro;

public class AnimatedValue : MonoBehaviour {

	public TextMeshProUGUI label;
	[Header("Runtime")]
	public Single Value;
	public Single CurrentValue;
	public Tweener AnimationTweener;
	public Boolean Started;
	public Ease Easing = Ease.OutSine;
	public Single AnimTime = 1f;
	 
	// Use this for initialization
	void Start () {
	}
	
	void FixedUpdate () {
		label.text = Mathf.RoundToInt(CurrentValue).ToString();
	}

	public void SetValue ( Single _Value ) {
		if (!Started)
		{
			// On the first call the display starts from the stored Value.
			this.CurrentValue = Value;
			Started = true;
		}

		if ( Value != _Value )
		{
			Value = _Value;
			AnimationTweener.Kill();
			if (this.CurrentValue != this.Value)
			{
				this.AnimationTweener = DOTween.To(() => this.CurrentValue, x => this.CurrentValue = x, Value, this.AnimTime).SetEase(this.Easing);
			}
		}
		this.label.text = Mathf.RoundToInt(this.CurrentValue).ToString();
	}
}
