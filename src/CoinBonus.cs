/*
 * Shows a floating "+coins" label that pops in, flies to the interface coin counter and vanishes.
 * The coins are credited at the start. Spawn takes an instance from the "BoardItems" pool, starts
 * Animate, and at once adds the amount to the saved coin total and to the board's Coins and
 * CoinsAnimating statistics. Animate's bounce tween chains into MoveToInterface, whose last scale
 * tween calls Some. Some takes the same amount back off CoinsAnimating, so that statistic holds
 * coins already credited but still flying.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class CoinBonus : MonoBehaviour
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
        // Pooled instances are reused, so each spawn makes the label fully opaque again before
        // Animate sets its own alpha.
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(float _coin, Vector3 _position)
    {
        PoolManager.Pools["BoardItems"].Spawn("prefab_coinbonus", _position, Quaternion.identity).GetComponent<CoinBonus>().Animate(_coin);
        // The saved totals get the amount truncated to an int, so any fractional part of _coin is
        // dropped there.
        Main.main.Player.SaveData.Coin += (int)_coin;
        Board.board.Statistics.Coins += (int)_coin;
        Board.board.Statistics.CoinsAnimating += (int)_coin;
    }

    void Animate(float coins)
    {
        this.transform.localScale = new Vector3(100, 100, 1);
        // The label stays invisible while it bounces from scale 100 to 110; MoveToInterface fades
        // it in afterwards.
        label.color = new Color(label.color.r, label.color.g, label.color.b, 0);
        Coins = coins;
        label.text = coins.ToString();
        transform.DOScale(Vector3.one * 110, 0.25f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            MoveToInterface();
        });
    }

    public void MoveToInterface()
    {
        // One random factor between 1 and 1.5 sets both timing and rise height. For example, 1.2
        // gives an 80-unit relative rise over 1.2 s and a 1.2 s flight.
        float Time = UnityEngine.Random.Range(1f, 1.5f);
        DOTween.ToAlpha(() => label.color, x => label.color = x, 1, 0.3f);
        transform.DOLocalMoveY(20 + (Time * 50), (1 * Time)).SetRelative();
        transform.DOMove(LevelInterface.instance.labelCoin.transform.position.Translate(-50, 0, 0), (1 * Time)).SetEase(Ease.InBack);
        transform.DOScale(Vector3.one * 100 * 0.75f, 0.5f * Time).SetEase(Ease.OutBack).SetDelay(.1f * Time);
        // The final shrink starts 0.5 s before the flight ends, so it finishes on arrival. With
        // factor 1.2 it runs from 0.7 s to 1.2 s.
        transform.DOScale(Vector3.one * 10, 0.5f).SetEase(Ease.InBack).SetDelay((1 * Time) - 0.5f).OnComplete(Some);
    }

    void Some()
    {
        MasterAudio.PlaySound("sfx-coins");
        Board.board.Statistics.CoinsAnimating -= (int)Coins;
        // Completing any running tween on the coin label first keeps repeated pickups from
        // stacking their pulses on a half-scaled label.
        DOTween.Kill(LevelInterface.instance.labelCoin.transform, true);
        LevelInterface.instance.labelCoin.transform.DOScale(Vector3.one * 1.1f, 0.4f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutBack);
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
