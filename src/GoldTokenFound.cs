/*
 * A pooled token sprite that shoots upward with sideways drift and spin, falls back and fades out
 * over five seconds. Animate picks the Gold or Metal sprite, stores the sprite renderer and
 * randomises drift, spin and peak height. Update then moves the token each frame by hand. Update
 * reads sprite, so Animate must run before the first frame after spawning.
 */
using UnityEngine;
using TMPro;
using PathologicalGames;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class GoldTokenFound : MonoBehaviour {
    private float Accel;
    public LevelObjective Destino;
    public float Lerp;
    public Vector3 OriginalPosition;
    private bool PullDown;
    private float RandomPosition;
    private float XRot;
    private float YRot;
    private SpriteRenderer sprite;
    public Sprite Gold;
    public Sprite Metal;
    private float YMax;
    // Use this for initialization
    void Start () {
       
	}

    public void Awake()
    {

    }

    void Update()
    {
        // At 0.2 per second the fade reaches 1 after five seconds, and Completed then despawns the
        // token.
        Lerp += Time.deltaTime * 0.2f;
        sprite.color = Color.Lerp(Color.white, new Color32(255, 255, 255, 0), Lerp);
        if (Lerp >= 1) Completed();
        // Accel acts as vertical speed in units per second. RandomPosition times 5 gives the
        // horizontal speed.
        transform.position = new Vector3(transform.position.x + (RandomPosition * Time.deltaTime * 5), transform.position.y + Accel * Time.deltaTime, transform.position.z);
        transform.Rotate((XRot * Time.deltaTime), (YRot * Time.deltaTime), 0);
        if (!PullDown)
        {
            // Until the peak, upward speed grows by 2200 per second. After 0.1 s it is about 220.
            Accel += (550 * Time.deltaTime) * 4;
        }
        // PullDown latches at the first frame above YMax. The speed drops by 2720 per second only
        // while above YMax. Once back below, the speed keeps its last value.
        if (transform.position.y > YMax)
        {
            PullDown = true;
            Accel -= (680 * Time.deltaTime) * 4;
        }
    }

    public void Animate(bool _metal)
    {
        OriginalPosition = gameObject.transform.position;
        sprite = gameObject.GetComponent<SpriteRenderer>();
        sprite.sprite = _metal ? Metal : Gold;
        gameObject.transform.localScale = Vector3.one;
        Lerp = 0f;
        // Integer Random.Range excludes the maximum, so drift is -40 to 39. Spin is -150 to 149
        // degrees per second on each axis.
        RandomPosition = UnityEngine.Random.Range(-40, 40);
        XRot = UnityEngine.Random.Range(-150, 150);
        YRot = UnityEngine.Random.Range(-150, 150);
        PullDown = false;
        YMax = transform.position.y + UnityEngine.Random.Range(50, 150);
        Accel = 0;
        // Runs one motion and fade step at once, using this frame's deltaTime.
        Update();
    }

    private void Completed()
    {
        PoolManager.Pools["BoardItems"].Despawn(transform);
    }

    public static void Spawn(Vector3 _position)
    {
        // Spawn always passes false, so it always shows the Gold sprite.
        PoolManager.Pools["BoardItems"].Spawn("GoldTokenFound", _position, Quaternion.identity).GetComponent<GoldTokenFound>().Animate(false);
    }
}
