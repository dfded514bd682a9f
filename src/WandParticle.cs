/*
 * Flies a wand particle to a token over 0.5 seconds, then shrinks the token to nothing over 0.4
 * seconds before trying to kill it. The token stays blocked under the "Wand" tag until then and is
 * unblocked if the kill fails.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class WandParticle : MonoBehaviour {
	public Token tokenToKill;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Mata(Token _tokenToKill) {
		tokenToKill = _tokenToKill;
		tokenToKill.SetBlocked ("Wand");
		transform.DOMove (tokenToKill.transform.position,0.5f).OnComplete (()=>{
			tokenToKill.transform.DOScale(new Vector3(0,0,1),0.4f).SetEase(Ease.InBack).OnComplete(()=>{
				if (tokenToKill.Mata()){ //mataram
					
				}
				else { // não deu tempo matar, volta ao original
					tokenToKill.Blocked=false;
				}
			});
			// The wand stops and despawns on arrival, without waiting for the token's shrink to
			// finish.
			GetComponent<ParticleSystem> ().Stop ();
			PoolManager.Pools ["BoardItems"].Despawn (transform,2);
		});
	}
}
