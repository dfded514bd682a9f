/*
 * Scrolls a cloud sprite rightward at Speed units per second and wraps it back to LeftX once it
 * passes RightX, keeping its height and depth.
 */
using UnityEngine;


public class Cloud : MonoBehaviour {
	public float Speed=100;
	public SpriteRenderer sprite;
	public int LeftX;
	public int RightX;
	// Use this for initialization
	void Start () {
		sprite = gameObject.GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (new Vector3 (Speed*Time.deltaTime,0, 0));
		if (transform.position.x>RightX) {
			transform.position=new Vector3(LeftX,transform.position.y,transform.position.z);
		}
	}
}
