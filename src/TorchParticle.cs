/*
 * Flies a torch particle to a token over 0.5 seconds and tries to kill it there. The token is
 * blocked under the "Torch" tag for the flight and unblocked if the kill fails.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class TorchParticle : MonoBehaviour {
	public Token tokenToKill;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Mata(Token _tokenToKill) {
		tokenToKill = _tokenToKill;
		tokenToKill.SetBlocked ("Torch");
		transform.DOMove (tokenToKill.transform.position,0.5f).OnComplete (()=>{

			if (tokenToKill.Mata()){ //mataram
				
			}
			else { // não deu tempo matar, volta ao original
				tokenToKill.Blocked=false;
			}
			GetComponent<ParticleSystem> ().Stop ();
			// Emission stops at once, but the despawn waits 2 seconds.
			PoolManager.Pools ["BoardItems"].Despawn (transform,2);
		});
	}
}
