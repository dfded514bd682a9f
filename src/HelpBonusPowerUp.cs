/*
 * While enabled, moves every bonus power-up token on the board, with all its children, to the
 * UIGlobal layer, and puts them back on Board when disabled. It places itself above or below them
 * according to their local height.
 */
using UnityEngine;

public class HelpBonusPowerUp : MonoBehaviour
{
    /// <summary>
    /// Local y of the last child visited in OnEnable; it keeps its old value when the board has no
    /// power-up tokens.
    /// </summary>
    public float Y;

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    private void OnEnable()
    {
        foreach (Token t in Board.board.TokenList)
        {
            // Depends on the enum order: every token type from BombHorizLeft onward counts
            // as a power-up.
            if (t.Info.TipoToken >= TipoToken.BombHorizLeft)
            {
                t.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                foreach (Transform child in t.transform.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                    // Overwritten on each child, so only the last child of the last power-up token
                    // found decides the position below.
                    Y = child.localPosition.y;
                }
            }
        }
        // For example, a child at y 300 puts this panel at (27, 220); one at y 600 puts it at (27,
        // -220).
        GetComponent<RectTransform>().anchoredPosition = Y < 500 ? new Vector2(27, 220) : new Vector2(27, -220);
    }

    private void OnDisable()
    {
        foreach (Token t in Board.board.TokenList)
        {
            if (t.Info.TipoToken >= TipoToken.BombHorizLeft)
            {
                t.gameObject.layer = LayerMask.NameToLayer("Board");
                foreach (Transform child in t.transform.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = LayerMask.NameToLayer("Board");
                }
            }
        }
    }
}
