/*
 * Returns a pooled particle effect to the BoardItems pool once its particle system has no live
 * particles left, checked every frame.
 */
using PathologicalGames;
using UnityEngine;

public class TokenMatchScript : MonoBehaviour {
	ParticleSystem particle;

    public void Awake()
    {
        particle=gameObject.GetComponent<ParticleSystem>();
    }

	// Update is called once per frame
	public void Update () {
		if (!particle.IsAlive())
        {
			particle.Stop();
			PoolManager.Pools["BoardItems"].Despawn(transform);
		}
	}
}
