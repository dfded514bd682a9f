/*
 * Shows a floating "+score" label and, when a bonus applies, an "x multiplier" label. Spawn also
 * adds the multiplied score to the player's saved score and to the board statistics. The pooled
 * label grows in and drifts up 50 units over 2 seconds, while both labels fade out after 0.7 s.
 * When the move finishes, the label is despawned.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreEffect : MonoBehaviour {
	public TextMeshPro label;
	public TextMeshPro labelMultiplier;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Restores the label alpha that the previous use faded to zero.
	/// </summary>
	public void OnSpawned () {
		label.color = new Color (label.color.r,label.color.g,label.color.b,1);
	}

	/// <summary>
	/// With score 150 and multiplier 2 the label shows "+300" and "x 2", and 300 is added to both
	/// totals; with the default multiplier of 1 the multiplier label is hidden.
	/// </summary>
	public static void Spawn(float _score, Vector3 _position, float Multiplier=1.0f) {
		Transform go = PoolManager.Pools["BoardItems"].Spawn("prefab_score",_position,Quaternion.identity);
		go.GetComponent<ScoreEffect>().Animate((int)_score, Multiplier);
		go.GetComponent<ScoreEffect>().label.gameObject.GetComponent<Renderer>().sortingOrder = 10;
		Main.main.Player.SaveData.Score += (int)(_score * Multiplier);
		Board.board.Statistics.Score += (int)(_score * Multiplier);
		go.GetComponent<ScoreEffect>().labelMultiplier.text="x "+Multiplier;
		go.GetComponent<ScoreEffect>().labelMultiplier.gameObject.GetComponent<Renderer>().sortingOrder = 10;
		go.GetComponent<ScoreEffect>().labelMultiplier.gameObject.SetActive(Multiplier>1);
	}

	void Animate(float score, float BonusMultiplier) {
		
		this.label.text = "+"+(score * BonusMultiplier);
		label.transform.localScale = new Vector3(0,0,1);
		label.color = new Color (label.color.r,label.color.g,label.color.b,1);
		if (BonusMultiplier>1) {
			labelMultiplier.color = new Color (labelMultiplier.color.r,labelMultiplier.color.g,labelMultiplier.color.b,1);
			DOTween.ToAlpha(()=> labelMultiplier.color, x=> labelMultiplier.color = x, 0, 0.8f).SetDelay(0.7f);
		}
		// The upward move is relative to the spawn point, and its completion is what returns the
		// instance to the pool.
		transform.DOLocalMoveY(50,2).SetRelative().OnComplete(()=>{
			Some ();
		});
		label.transform.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
		DOTween.ToAlpha(()=> label.color, x=> label.color = x, 0, 0.8f).SetDelay (0.7f);
	}

	void Some () {
		PoolManager.Pools["BoardItems"].Despawn(transform);
	}
}
