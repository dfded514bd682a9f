/*
 * A pooled sprite showing a token image that grows, spins, shrinks away and fades. When the fade
 * ends it credits one completed unit to its LevelObjective and despawns. SetDestino must be called
 * right after spawning, because Update needs sprite and Completed needs Destino.
 */
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class ObjectiveSprite : MonoBehaviour {
    public LevelObjective Destino;
    public Vector3 OriginalPosition;
    private SpriteRenderer sprite;


    public float Lerp;

    // Use this for initialization
    void Start () {
       
	}

    public void Awake()
    {
       
    }

    void Update()
    {
        // At 0.8 per second the fade ends after 1.25 s, well after the 0.7 s scale and spin
        // sequence.
        Lerp += Time.deltaTime * 0.8f;
        sprite.color = Color.Lerp(Color.white, new Color32(255, 255, 255, 0), Lerp);
        if (Lerp >= 1) Completed();
    }

    public void SetDestino(LevelObjective destino, string _sprite)
    {
        OriginalPosition = gameObject.transform.position;
        Destino = destino;
        sprite = gameObject.GetComponent<SpriteRenderer>();
        sprite.sprite = Board.board.getTokenSprite(_sprite);
        gameObject.transform.localScale = Vector3.one;
        Lerp = 0f;
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.4f).SetEase(Ease.InOutBack);
        // The shrink and the spin both start at 0.4 s, right after the grow tween.
        transform.DOScale(new Vector3(0, 0, 1), 0.3f).SetDelay(0.4f);
        // FastBeyond360 with a relative 720 gives two full turns in 0.3 s instead of the shortest
        // rotation.
        transform.DOLocalRotate(new Vector3(0, 0, 720), 0.3f, RotateMode.FastBeyond360).SetDelay(0.4f).SetRelative();
    }

    private void Completed()
    {
        // The objective's count rises only after the sprite has finished its animation.
        Destino.Objective.QtdeCompleted++;
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }
}
