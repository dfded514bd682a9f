/*
 * Animates a bonus that grows in and flies onto a board token, then turns that token into the
 * given type. Animate stores the target and scales the object up from zero while moving it there
 * over 0.5 seconds. On arrival it reconfigures the token, swaps its sprite, unblocks it and
 * returns itself to the BoardItems pool.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class BonusPowerUp : MonoBehaviour
{
    public Token TokenToTurn;
    public TipoToken SpawnWhat;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Animate(Token _token, TipoToken spawn)
    {
        MasterAudio.PlaySound("bonus_powerup");
        TokenToTurn = _token;
        SpawnWhat = spawn;
        this.transform.Translate(30, 0, 0);
        this.transform.localScale = new Vector3(0, 0, 1);
        transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutSine);
        this.transform.DOMove(TokenToTurn.transform.position, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
         {
             TokenToTurn.Info.Configure(SpawnWhat);
             TokenToTurn.tokenSprite.sprite = Board.board.getTokenSprite(TokenToTurn.Info.TokenSprite);
             TokenToTurn.Blocked = false;
             PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(transform);

         });
    }
}
