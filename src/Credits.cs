/*
 * Runs the credits scene. It shows the localized version text and fades the logo in over 2
 * seconds. It then scrolls the credits to MaxY over CreditsTime seconds and loads the main menu
 * when the scroll ends or the player clicks.
 */
using System;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class Credits : MonoBehaviour {

	[Header("Editor")]
	public int CreditsTime;
	public RectTransform Scroll;
	public TextMeshPro LabelVersion;
	public CanvasGroup LogoGroup;
	public int MaxY;

	/// <summary>
	/// Kills every running tween, including the delayed return call, so nothing fires after the
	/// scene goes away.
	/// </summary>
	public void OnDisable(){
		DOTween.KillAll(false);
	}
	
	void Start () {
		LabelVersion.text = String.Format(LocalizationManager.GetTranslation ("version"), MainBase.Version);
		LogoGroup.alpha=0;
		DOTween.To (()=>LogoGroup.alpha,x=>LogoGroup.alpha=x,1,2);
		Scroll.DOAnchorPos(new Vector3(0,MaxY),CreditsTime).SetDelay(2).SetEase (Ease.Linear);
		DOVirtual.DelayedCall(CreditsTime+2, Completed);
	}


	
	// Update is called once per frame
	void Update () {
		// Clicks are ignored while a level load is already running.
		if (Input.GetMouseButtonUp(0) && !LoadingScreen.LoadingNow) {
			Completed();
		}
	}

	private static void Completed () {
		LoadingScreen.LoadLevel("mainmenu");
	}
}
