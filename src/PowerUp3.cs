/*
 * Launches a pooled rocket from a board tab and flies it off screen in one of four directions.
 * Spawn takes an instance named "Rocket" from the BoardItems pool at the tab's position and at
 * once calls Fly. Fly sets the sprite's rotation for the direction, tweens one world axis to plus
 * or minus 1000 over 2 seconds, and returns the instance to the same pool when the tween ends.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class PowerUp3 : MonoBehaviour {
	public BoardTab UltimoMatou;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter (Collider other) {
		
	}

	/// <summary>
	/// Each direction pairs a Z rotation with a move: Left 0° to x -1000, Right 180° to x 1000, Up
	/// 270° to y 1000, Down 90° to y -1000, and after each flight the despawn waits a further 2
	/// seconds.
	/// </summary>
	public void Fly (RockectDirection _direction) {
		// Cleared on every launch because pooled instances are reused.
		UltimoMatou = null;
		switch (_direction) {
			case RockectDirection.Left:
				transform.localEulerAngles = Vector3.zero;
				transform.DOMoveX (-1000, 2).SetEase (Ease.InSine).OnComplete (()=>{
					PoolManager.Pools ["BoardItems"].Despawn(transform,2);
				});
				break;
			
			case RockectDirection.Right:
				transform.localEulerAngles = new Vector3 (0, 0, 180);
				transform.DOMoveX (1000, 2).SetEase (Ease.InSine).OnComplete (()=>{
					PoolManager.Pools ["BoardItems"].Despawn(transform,2);
				});
				break;
			
			case RockectDirection.Up:
				transform.localEulerAngles = new Vector3 (0, 0, 270);
				transform.DOMoveY (1000, 2).SetEase (Ease.InSine).OnComplete (()=>{
					PoolManager.Pools ["BoardItems"].Despawn(transform,2);
				});
				break;
			
			case RockectDirection.Down:
				transform.localEulerAngles = new Vector3 (0, 0, 90);
				transform.DOMoveY (-1000, 2).SetEase (Ease.InSine).OnComplete (()=>{
					PoolManager.Pools ["BoardItems"].Despawn(transform,2);
				});
				break;
		}
	}

	public static void Spawn(RockectDirection _direction, BoardTab tab) {
		PoolManager.Pools["BoardItems"].Spawn("Rocket",tab.transform.position,Quaternion.identity).GetComponent<PowerUp3>().Fly(_direction);
	}

}
