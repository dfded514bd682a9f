/*
 * Animates a pooled sprite that drifts away and fades. On spawn it gets a random sideways speed
 * and upward speed. After a 0.1 s pause it moves each frame, gains AccelY of speed per second, and
 * despawns once fully transparent.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using I2.Loc;

public class FallSprite:MonoBehaviour {

	public float SpeedX;
	public float SpeedY;
	public float AccelY=1;
	public SpriteRenderer sprite;
	public float TickTime;

	public void Awake() {
		sprite = GetComponent<SpriteRenderer> ();
	}

	void OnSpawned() {
		sprite.color = Color.white;
		gameObject.transform.localScale = Vector3.one;
		SpeedX = Random.Range (-150,150);
		SpeedY = Random.Range (220f,330f);
		transform.DOScale (new Vector3 (1.1f,1.1f,1.1f),0.5f).SetEase (Ease.OutSine);
		TickTime = 0;
	}

	void Update() {
		TickTime += Time.deltaTime;
		if (TickTime>0.1f) {
			SpeedY += AccelY * Time.deltaTime;
			transform.Translate (SpeedX * Time.deltaTime, SpeedY * Time.deltaTime, 0);
			// Each frame removes deltaTime / (6 × alpha), so the fade quickens as alpha drops;
			// starting at 1, alpha squared falls by about 1/3 per second and reaches zero after
			// roughly 3 seconds.
			sprite.color = new Color (1, 1, 1, Mathf.Clamp (sprite.color.a - Time.deltaTime / (6 * sprite.color.a), 0, sprite.color.a));
			if (sprite.color.a <= 0) {
				PoolManager.Pools ["BoardItems"].Despawn (transform);
			}
		}
	}



}
