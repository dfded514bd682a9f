/*
 * Shows a pointing tutorial arrow that fades in at a given anchored position and rotation. It then
 * bobs back and forth along an offset until it is shown again or disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ArrowHelp : MonoBehaviour
{
    [Header("Editor")]
    public Vector2 Offset;
    public Vector3 Pos;
    public Image Image;
    [Header("Runtime")]
    public Tweener Arrow;

    void Awake()
    {
        Image = GetComponent<Image>();
    }

    void OnEnable()
    {
    }

    public void OnDisable()
    {
        Arrow.Kill();
    }
    void Update()
    {
    }

    /// <summary>
    /// Any previous bobbing tween is killed first, so repeated calls never stack movements.
    /// </summary>
    public void Show(Vector3 pos, Vector2 offSet, Vector3 rotation)
    {
        gameObject.SetActive(true);
        Arrow.Kill();
        Offset = offSet;
        Pos = pos;
        transform.localEulerAngles = rotation;
        transform.localScale = Vector3.one * 0.7f;
        gameObject.SetActive(true);
        GetComponent<RectTransform>().anchoredPosition = Pos;
        Image.color = new Color(1, 1, 1, 0);
        MoveOffSet();
        Image.DOFade(1, .5f);
    }

    public void MoveOffSet()
    {
        // The movement is relative and yoyos forever. It goes from Pos to Pos plus Offset in 1
        // second and back again.
        Arrow = GetComponent<RectTransform>().DOAnchorPos(Offset, 1).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }
}
