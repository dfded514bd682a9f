/*
 * One entry in the objectives panel: an icon and a count of what remains, which counts down
 * smoothly and marks completion. Set links it to either a board objective or a rune item, as
 * recorded in ObjectiveType, and FixedUpdate reads that source each physics step.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public enum ObjectiveType
{
    Objetive,
    LevelItem
}

public class LevelObjective : MonoBehaviour
{
    [Header("Config")]
    public Image ObjectiveSprite;
    public TextMeshProUGUI label;
    public GameObject Completed;

    [Header("RunTime")]
    public BoardObjective Objective;
    public BoardRune ObjectiveItem;
    public float Value;
    public ObjectiveType ObjectiveType;


    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// The shown Value moves 20 units per second toward the remaining count without overshooting.
    /// At a 0.02 fixed step that is 0.4 per step, so a drop from 10 to 7 takes 8 steps.
    /// </summary>
    void FixedUpdate()
    {
        int TargetValue = 0;
        if (ObjectiveType == ObjectiveType.Objetive)
            TargetValue = Objective.Qtde - Objective.QtdeCompleted;
        else
            TargetValue = ObjectiveItem.Qtde - ObjectiveItem.QtdeCompleted;

        if (Value > TargetValue)
            Value = Mathf.Clamp(Value - Time.fixedDeltaTime * 20, TargetValue, Value);

        if (Value < TargetValue)
            Value = Mathf.Clamp(Value + Time.fixedDeltaTime * 20, Value, TargetValue);

        label.SetText("{0}", (int)Value);

        if (Value < 0) Value = 0;

        if (Value <= 0)
        {
            label.gameObject.SetActive(false);
            // The Completed object acts as a once-flag: the sound, the pulse and the 5000 score
            // burst run only on the step it turns on. They run again only if the count rose and
            // reset it.
            if (!Completed.gameObject.activeSelf)
            {
                MasterAudio.PlaySound("sfx_task_completed");
                ObjectiveSprite.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(6, LoopType.Yoyo).SetEase(Ease.OutBack);
                if (ObjectiveType == ObjectiveType.Objetive)
                    ScoreEffect.Spawn(5000, transform.position, 1.0f);
            }
            Completed.gameObject.SetActive(true);
        }
        else
        {
            label.gameObject.SetActive(true);
            Completed.gameObject.SetActive(false);
        }
    }

    public void Set(string spriteId, BoardObjective _objective)
    {
        // The gold tile objective always uses a fixed coin sprite in place of spriteId.
        Sprite itemSprite = Board.board.getTokenSprite(_objective == Board.board.Objectives.GoldTile ? "golden_tile-coin" : spriteId);

        Objective = _objective;
        _objective.LevelObjective = this;
        ObjectiveSprite.sprite = itemSprite;
        // Value starts at the remaining count, so the first display shows it directly instead of
        // counting toward it.
        Value = Objective.Qtde - Objective.QtdeCompleted;
        ObjectiveType = ObjectiveType.Objetive;
    }

    public void Set(Sprite sprite, BoardRune boardRune)
    {
        ObjectiveSprite.gameObject.SetActive(true);
        ObjectiveItem = boardRune;
        boardRune.LevelObjective = this;

        ObjectiveSprite.sprite = sprite;
        Value = ObjectiveItem.Qtde - ObjectiveItem.QtdeCompleted;
        ObjectiveType = ObjectiveType.LevelItem;
    }

    public void Glow()
    {
        // Skips the pulse while any tween on this transform is running, so quick repeats do not
        // stack.
        if (!DOTween.IsTweening(this.transform))
            this.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBounce).SetLoops(2, LoopType.Yoyo);
    }
}
