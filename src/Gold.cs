/*
 * Shows a "+value" text over a particle effect and despawns once both are done. Animate runs a 3 s
 * text sequence, and Update counts TickTime until the particles are gone and 3 s have passed.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Gold : MonoBehaviour {

    public TextMeshPro Score;
    public float TickTime;
    // Use this for initialization
    void Start () {
       
	}

    public void OnSpawned()
    {
        Score.transform.localPosition = Vector3.zero;
        // Pooled reuse requires the text position and timer to be reset on every spawn.
        TickTime = 0;
    }

    public void Animate(int Value)
    {
        Score.text = "+" + Value;
        Score.transform.localScale = new Vector3(0, 0, 1);
        Score.transform.DOLocalMoveY(100, 3);
        Score.transform.DOScale(Vector3.one, 0.5f).SetDelay(.1f).SetEase(Ease.OutBack);
        // The shrink runs from 2.5 s to 3 s, so it ends with the 3 s rise and the TickTime limit.
        Score.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetDelay(2.5f).SetEase(Ease.InBack);
    }
	
	// Update is called once per frame
	void Update () {

        TickTime += Time.deltaTime;
		
        // Both conditions must hold, so neither lingering particles nor short-lived ones cut the 3
        // s text short.
        if(GetComponent<ParticleSystem>().particleCount <= 0 && TickTime >= 3)
            PoolManager.Pools["BoardItems"].Despawn(transform);

    }
}
