/*
 * Pulses the selected-token sprite's scale between 1.0 and 1.1 at one unit per second, so each
 * half of the pulse takes 0.1 s.
 */
using UnityEngine;

public class TokenSelecionadoEffect : MonoBehaviour {
	/// <summary>
	/// Starts false, so the first frames shrink toward 1.0 before the pulse turns upward.
	/// </summary>
	bool Aumenta;
	float scale;
	SpriteRenderer sprite;
	// Use this for initialization
	void Start () {
	sprite=gameObject.GetComponent<SpriteRenderer>();
	scale = sprite.transform.localScale.x;

	}
	
	// Update is called once per frame
	void Update () {
		if (Aumenta) {
			scale+=Time.deltaTime;
			if (scale>1.1f) {
				scale=1.1f;
				Aumenta=false;
			}
			sprite.transform.localScale = new Vector3(scale,scale,scale);
		}
		else {
			scale-=Time.deltaTime;
			if (scale<1.0f) {
				scale=1.0f;
				Aumenta=true;
			}
			sprite.transform.localScale = new Vector3(scale,scale,scale);
		}
	}
}
