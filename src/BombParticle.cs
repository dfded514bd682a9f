/*
 * A pooled bomb projectile. Play tweens it onto a piece after a delay, and Explode spawns the
 * blast effect and kills the piece. Update then returns the object to the BoardItems pool once
 * Dead is set and all its particles are gone.
 */
using System;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using DarkTonic.MasterAudio;


public class BombParticle : MonoBehaviour {

	public Boolean Dead;
	public ParticleSystem ParticleSystem;
	public Token Token;

	// Use this for initialization
	void Start () {
		ParticleSystem = GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	void Update () {
		if ( Dead && ParticleSystem.particleCount <= 0 )
		{
			PoolManager.Pools["BoardItems"].Despawn(this.transform);
		}
	}

	internal void Play(Token _token, float Delay)
	{
		Dead = false;
		this.Token = _token;
		this.transform.DOMove(this.Token.transform.position, 0.5f).SetEase(Ease.InSine).SetDelay(Delay).OnComplete(
		() => { Explode(); }
		);
	}

	void Explode()
	{
		Transform _goEffect = PoolManager.Pools["BoardItems"].Spawn("BombParticleExplode", this.transform.position, Quaternion.identity);
		Dead = true;
        MasterAudio.PlaySound("sfx_fireburn");

		// Mata
		this.Token.Blocked = false;
		if ( this.Token ) {
			// A plain piece with no PresoPattern dies outright. Any other piece dies only when it
			// has an Anexadoem and that cell's QuebraSeTiverAlgo returns false.
			if (this.Token.Info.TipoToken == TipoToken.Token && this.Token.PresoPattern == TabObstacle.None) {
				this.Token.Mata(1.0f, true);
			} else if (this.Token.Anexadoem != null && !this.Token.Anexadoem.QuebraSeTiverAlgo()) {
				this.Token.Mata(1.0f, true);
			}
		}

		PoolManager.Pools["BoardItems"].Despawn(_goEffect, 3f);
		
	}
}
