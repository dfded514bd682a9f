/*
 * Pulses the alpha of an Image or SpriteRenderer between Min and Max on a 0–255 scale, even in the
 * editor. Play starts a pulse that is endless when its duration is -1, or lasts that many seconds
 * otherwise. Stop or an expired duration hides the graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public enum GlowStatus {Indo, Vindo};

[ExecuteInEditMode]
public class Glow : MonoBehaviour {
	public float Min;
	public float Max = 255;
	public float GlowTime=1.0f;
	public float Value;
	/// <summary>
	/// -1 means endless, a positive value counts down to 0, and 0 keeps the graphic hidden.
	/// </summary>
	public float Duration = -1;
	public GlowStatus Status;
	SpriteRenderer _sprite;
	Image _Image;

	// Use this for initialization
	void Start () {
		_sprite = gameObject.GetComponent<SpriteRenderer> ();
		_Image = gameObject.GetComponent<Image> ();
		Value = Min;
	}
	
	void Update () {
		if (Duration == -1 || Duration>0) {
			if (_Image!=null)
				_Image.enabled=true;
			else
				gameObject.GetComponent<Renderer>().enabled=true;
			if (Duration>0 )
				Duration=Mathf.Clamp(Duration-Time.deltaTime,0,Duration);
			if (Status==GlowStatus.Indo) {
				// Value moves 255 / GlowTime per second, so with Min 0, Max 255 and GlowTime 1 one
				// rise takes 1 s and a full pulse takes 2 s.
				Value = Mathf.Clamp (Value + Time.deltaTime * 255 / GlowTime, Min, Max);
				if (Value == Max)
					Status = GlowStatus.Vindo;
			} else {
				Value = Mathf.Clamp (Value - Time.deltaTime * 255 / GlowTime, Min, Max);
				if (Value == Min) {
					Status = GlowStatus.Indo;
				}
			}
			if (_sprite != null) {
				_sprite.color = new Color (_sprite.color.r, _sprite.color.g, _sprite.color.b, Value / 255);
			}
			if (_Image != null) {
				_Image.color = new Color (_Image.color.r, _Image.color.g, _Image.color.b, Value / 255);
			}
		} else {
			if (_Image != null)
				_Image.enabled = false;
			else
				gameObject.GetComponent<Renderer> ().enabled = false;
		}
			
	}
	public void Play (float _duration=-1) {
		Duration = _duration;
		Value=Min;
		Status=GlowStatus.Indo;
	}

	public void Stop () {
		Duration = 0;
	}
}
