/*
 * Lets the player spend 500 coins on ten extra moves, or plays a "need more coins" pop-up when the
 * balance is short. A purchase deducts the coins, closes the dialog, marks the board statistics
 * and adds the moves through a coroutine that runs on Main.main.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class formOutOfMoves : MonoBehaviour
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
            // Runs on Main.main rather than on this component because the dialog is closed on the
            // next line, and a coroutine stops when its own object is deactivated.
            Main.main.StartCoroutine(Plus10Moves());
            Dialogs.CloseDialog(gameObject);
            Board.board.Statistics.BoughtExtraMoves = true;
        }
        else
        {
            // Both tweens start now: the pop-up grows over 0–0.5s, holds, then shrinks over 1–1.5s
            // because of the 1s delay, and the button is only enabled again when that shrink ends.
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

    private IEnumerator Plus10Moves()
    {
        yield return new WaitForSeconds(0.5f);

        LevelInterface.instance.Playing = true;
        // One move every 0.1s, so ten moves count up over about one second, with a tick sound for
        // each.
        for (var i = 1; i <= 10; i++)
        {
            Board.board.Info.MovementsLimit++;
            MasterAudio.PlaySound("sfx-results-number-increase");
            yield return new WaitForSeconds(0.1f);
        }
    }
}
