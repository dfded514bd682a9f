/*
 * Shows one shared hint arrow that points and bobs in a direction, fades in, and hides itself
 * after about six seconds. Show places, rotates and restarts it; Update drives the fade from
 * TickCount and disables the object once it has faded out; Hide removes it at once.
 */
using DG.Tweening;
using UnityEngine;

public class HintArrow : MonoBehaviour
{
    public SpriteRenderer Arrow;
    public HintArrowDirection Direction;
    public float TickCount;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one callers reach.
    /// </summary>
    public static HintArrow instance;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha rises or falls by one per second: it is full after the first second, starts
        // falling after the fifth and reaches zero near the sixth.
        if (TickCount < 5)
            Arrow.color = new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a + Time.deltaTime, 0, 1));
        else
            Arrow.color = new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a - Time.deltaTime, 0, 1));

        // Once the object is disabled, Update stops running, so TickCount holds until Show resets
        // it.
        if (TickCount > 5 && Arrow.color.a == 0)
        {
            this.gameObject.SetActive(false);
            DOTween.Kill(this.transform);
        }

        TickCount += Time.deltaTime;
    }

    public void Show(HintArrowDirection _dir, Vector3 _position)
    {
        Direction = _dir;
        this.gameObject.transform.position = _position;
        this.gameObject.SetActive(true);
        Arrow.color = new Color(1, 1, 1, 0);
        TickCount = 0;
        // Killing the old bob before starting a new one keeps repeated calls from stacking
        // offsets.
        DOTween.Kill(this.transform);

        switch (_dir)
        {
            case HintArrowDirection.Left:
                this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
                // Ten yoyo loops is an even count, so a bob left to finish ends back at its start
                // position.
                transform.DOLocalMoveX(-50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Right:
                this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                transform.DOLocalMoveX(50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Up:
                this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.DOLocalMoveY(50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Down:
                transform.DOLocalMoveY(-50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
                break;
        }
    }

    public void Hide()
    {
        DOTween.Kill(this.transform);
        this.gameObject.SetActive(false);
    }
}
