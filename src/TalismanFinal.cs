/*
 * Records the object's starting local scale on Awake so it can be read back later.
 */
using UnityEngine;

public class TalismanFinal : MonoBehaviour {
	public Vector3 originalScale;

	void Awake () {
		originalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
