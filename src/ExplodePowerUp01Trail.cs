/*
 * Sends a pooled trail effect from one token to another along a curve, then explodes the target.
 * Spawn places the trail at Origem and calls Kill, which marks the target Blocked before the
 * flight. When the 0.4 s path tween completes, KillToken spawns the "ExplodePowerUp1" effect at
 * the target, starts the target's own removal and returns the trail to the pool.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class ExplodePowerUp01Trail : MonoBehaviour {
    public Token TokenDestino;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public static void Spawn(Token Origem, Token Destino)
    {
        PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1Trail", Origem.transform.position, Quaternion.identity).GetComponent<ExplodePowerUp01Trail>().Kill(Destino);
    }

    void Kill(Token destino)
    {        
        TokenDestino = destino;
        TokenDestino.Blocked = true;
        // The curve passes through a point offset up and slightly left of the start, then ends at
        // the target's Anexadoem transform.
        Vector3[] paths = new Vector3[2] { transform.position.Translate(-5, 20, 0), TokenDestino.Anexadoem.transform.position };
        transform.DOPath(paths, 0.4f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine).OnComplete(KillToken);
    }

    public void KillToken()
    {
        PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1", TokenDestino.transform.position, Quaternion.identity);

        // Unity cannot start a coroutine on an inactive GameObject, so a target that is already
        // inactive only gets the explosion effect.
        if (TokenDestino.gameObject.activeSelf)
            TokenDestino.StartCoroutine(TokenDestino.KillToken(0.6f, 2f));
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
