/*
 * Shows a floating "-coins" label for a spend. It grows from zero, rises, shrinks away and goes
 * back to the "BoardItems" pool. It changes no coin totals itself.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class CoinUse : MonoBehaviour
{
    public TextMeshPro label;
    public float Coins;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnSpawned()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(float _coin, Vector3 _position)
    {
        PoolManager.Pools["BoardItems"].Spawn("prefab_coinuse", _position, Quaternion.identity).GetComponent<CoinUse>().Animate(_coin);
    }

    void Animate(float coins)
    {
        // The random factor scales every timing. For example, 1.4 gives a 90-unit rise over 1.4 s,
        // a grow to scale 75 after 0.14 s, and a 0.28 s shrink starting at 1.4 s.
        float Time = UnityEngine.Random.Range(1f, 1.5f);
        this.transform.localScale = Vector3.zero;
        Coins = coins;
        label.text = "-" + coins.ToString();
        transform.DOLocalMoveY(20 + (Time * 50), (1 * Time)).SetRelative();
        transform.DOScale(Vector3.one * 100 * 0.75f, 0.5f * Time).SetEase(Ease.OutBack).SetDelay(.1f*Time);
        // The shrink keeps z at 1, and its OnComplete despawns the label through Some.
        transform.DOScale(new Vector3(0,0,1), 0.2f * Time).SetEase(Ease.InBack).SetDelay((1 * Time)).OnComplete(Some);

    }

    void Some()
    {
        // Any tween on the coin label is completed before this label is despawned.
        DOTween.Kill(LevelInterface.instance.labelCoin.transform, true);        
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
