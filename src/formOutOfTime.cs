/*
 * Lets the player spend 500 coins on thirty extra seconds, or plays the "need more coins" pop-up
 * when the balance is short. A purchase deducts the coins, closes the dialog, marks the board
 * statistics and adds the time through a coroutine on Main.main.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class formOutOfTime : MonoBehaviour
{
    public RectTransform btBuy;
    public RectTransform Coin;
    public RectTransform NeedMoreCoins;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Buy()
    {
        if (Main.main.Player.SaveData.Coin >= 500)
        {
            CoinUse.Spawn(500, btBuy.transform.position);
            Main.main.Player.SaveData.Coin -= 500;
            MasterAudio.PlaySound("sfx_use_coin");
            MasterAudio.PlaySound("sfx-coins");
            // Started on Main.main so the count goes on after this dialog's object is closed on
            // the next line.
            Main.main.StartCoroutine(Plus30Seconds());
            Dialogs.CloseDialog(gameObject);
            Board.board.Statistics.BoughtExtraTime = true;
        }
        else
        {
            // Disabled for the whole pop-up: it grows over 0.5s, waits, and shrinks from 1s to
            // 1.5s, and only then is it enabled again in the completion callback.
            GetComponentInChildren<Button>().interactable = false;
            Coin.transform.DOScale(new Vector3(0, 0, 1), 0.2f);
            MasterAudio.PlaySound("sfx-needmorecoins");

            NeedMoreCoins.transform.localScale = new Vector3(0, 0, 1);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            NeedMoreCoins.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(1f).OnComplete(() =>
            {
                NeedMoreCoins.gameObject.SetActive(false);
                Coin.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

                GetComponentInChildren<Button>().interactable = true;
            });
        }
    }

    private IEnumerator Plus30Seconds()
    {
        yield return new WaitForSeconds(0.5f);
        // Thirty one-second steps 0.025s apart take about 0.75s in all, much faster than the 0.1s
        // steps for moves.
        for (var i = 1; i <= 30; i++)
        {
            Board.board.Info.TimeLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return new WaitForSeconds(0.025f);
        }
        LevelInterface.instance.Playing = true;
    }
}
