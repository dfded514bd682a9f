/*
 * Plays the pop-up for a found rune. The pooled sprite takes the given image, bounces in, arcs
 * along a curve to the level's bag position while spinning four turns, and shrinks away. It then
 * awards 5000 score at the bag and returns to the BoardItems pool.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class RuneFound : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Play (Sprite runeSprite) {
		float velocity;

		transform.localScale = new Vector3(0,0,1);
		GetComponent<SpriteRenderer>().sprite=runeSprite;
		// One random factor from 0.5 to 1 scales every duration, so runes found together don't
		// move in lockstep; with 0.5 the path takes 1.5 s and the shrink runs from 0.5 s to 1.5 s.
		velocity = UnityEngine.Random.Range(0.5f, 1f);
		transform.localScale = Vector3.one * 100;
		transform.DOScale(new Vector3(110,110,110),1*velocity).SetEase(Ease.OutBounce);
		transform.DOPath(new Vector3[]{transform.position,Utils.Translate (transform.position,UnityEngine.Random.Range(0, 100),400,0),LevelInterface.instance.BagPosition.transform.position}, 3*velocity, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InOutSine);
		transform.DOLocalRotate(new Vector3(0,0,360*4),3*velocity,RotateMode.FastBeyond360).SetEase(Ease.InSine);
		// Delay plus shrink time equals the path time (1 + 2 = 3 times velocity), so the score and
		// the despawn happen as the rune reaches the bag.
		transform.DOScale(new Vector3(0,0,1),2*velocity).SetDelay(1*velocity).SetEase(Ease.InBack).OnComplete(()=>{
			ScoreEffect.Spawn(5000f,LevelInterface.instance.BagPosition.transform.position);
			PoolManager.Pools["BoardItems"].Despawn(transform);
		});
		MasterAudio.PlaySound ("rune_found");
	}

}
