/*
 * Shows and edits one board objective count in the editor. Every FixedUpdate it re-reads the
 * objective chosen by ObjectiveType from the editor's board and writes its label. For the obstacle
 * and gold kinds it caps the count at the board's total of that kind. The Token kinds instead show
 * a sprite and hide themselves when no sprite is set. Plus and Minus change the count held in
 * Objective by 1, 10 or 100.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorBoardObjective : MonoBehaviour
{
    /// <summary>
    /// Reassigned every FixedUpdate, so Plus and Minus act on whichever objective the last step
    /// selected.
    /// </summary>
    public BoardObjective Objective;
    public BoardObjectiveType ObjectiveType;
    public TextMeshProUGUI label;

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Runs on the physics step, so the label, cap and visibility follow board edits made since the
    /// previous step.
    /// </summary>
    private void FixedUpdate()
    {
        switch (ObjectiveType)
        {
            case BoardObjectiveType.Grass:
                Objective = BoardEditor.instance.Board.Objectives.Grass;
                // The label is written before the cap below, so a count above the total shows for
                // one step and the capped value on the next. For example, Grass 12 with TotalGrass
                // 9 reads x 12, then x 9.
                label.text = "x " + Objective.Qtde;
                if (BoardEditor.instance.Board.Objectives.Grass.Qtde >
                    Board.board.Info.TotalGrass)
                    BoardEditor.instance.Board.Objectives.Grass.Qtde =
                        Board.board.Info.TotalGrass;
                break;
            case BoardObjectiveType.Liana:
                Objective = BoardEditor.instance.Board.Objectives.Liana;
                label.text = "x " + Objective.Qtde;
                if (BoardEditor.instance.Board.Objectives.Liana.Qtde >
                    Board.board.Info.TotalLiana)
                    BoardEditor.instance.Board.Objectives.Liana.Qtde =
                        Board.board.Info.TotalLiana;
                break;

            case BoardObjectiveType.Rock:
                Objective = BoardEditor.instance.Board.Objectives.Rock;
                label.text = "x " + Objective.Qtde;
                if (BoardEditor.instance.Board.Objectives.Rock.Qtde >
                    Board.board.Info.TotalRock)
                    BoardEditor.instance.Board.Objectives.Rock.Qtde =
                        Board.board.Info.TotalRock;
                break;

            case BoardObjectiveType.Thorn:
                Objective = BoardEditor.instance.Board.Objectives.Thorn;
                label.text = "x " + Objective.Qtde;
                if (BoardEditor.instance.Board.Objectives.Thorn.Qtde >
                    Board.board.Info.TotalThorn)
                    BoardEditor.instance.Board.Objectives.Thorn.Qtde =
                        Board.board.Info.TotalThorn;
                break;

            case BoardObjectiveType.Metal:
                Objective = BoardEditor.instance.Board.Objectives.Metal;
                label.text = "x " + Objective.Qtde;
                if (BoardEditor.instance.Board.Objectives.Metal.Qtde >
                    Board.board.Info.TotalMetal)
                    BoardEditor.instance.Board.Objectives.Metal.Qtde =
                        Board.board.Info.TotalMetal;
                break;

            // Gold objectives are capped by LevelGold rather than by a Total field.
            case BoardObjectiveType.GoldenTile:
                Objective = BoardEditor.instance.Board.Objectives.GoldTile;
                label.text = "x " + Objective.Qtde;
                if (BoardEditor.instance.Board.Objectives.GoldTile.Qtde >
                    Board.board.Info.LevelGold)
                    BoardEditor.instance.Board.Objectives.GoldTile.Qtde =
                        Board.board.Info.LevelGold;
                break;
            // Token objectives have no cap and show an empty label when their count is zero.
            case BoardObjectiveType.Token1:
                Objective = BoardEditor.instance.Board.Objectives.Token1;

                label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                // A zero scale hides objectives without a sprite; EditorLevelObjectives skips such
                // objects when laying out and counting.
                transform.localScale = Objective.spriteId != ""
                    ? new Vector3(0.3f, 0.3f, 0.3f)
                    : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();

                break;
            case BoardObjectiveType.Token2:
                Objective = BoardEditor.instance.Board.Objectives.Token2;
                label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != ""
                    ? new Vector3(0.3f, 0.3f, 0.3f)
                    : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
            case BoardObjectiveType.Token3:
                Objective = BoardEditor.instance.Board.Objectives.Token3;
                label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != ""
                    ? new Vector3(0.3f, 0.3f, 0.3f)
                    : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
            case BoardObjectiveType.Token4:
                Objective = BoardEditor.instance.Board.Objectives.Token4;
                label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != ""
                    ? new Vector3(0.3f, 0.3f, 0.3f)
                    : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
            case BoardObjectiveType.Token5:
                Objective = BoardEditor.instance.Board.Objectives.Token5;
                label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != ""
                    ? new Vector3(0.3f, 0.3f, 0.3f)
                    : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
        }
    }

    public void Plus()
    {
        // Left Alt takes precedence over Left Shift, so holding both still adds 100.
        Objective.Qtde += Input.GetKey(KeyCode.LeftAlt)
            ? 100
            : Input.GetKey(KeyCode.LeftShift)
                ? 10
                : 1;
    }


    public void Minus()
    {
        Objective.Qtde -= Input.GetKey(KeyCode.LeftAlt)
            ? 100
            : Input.GetKey(KeyCode.LeftShift)
                ? 10
                : 1;
        // Minus floors the count at 0. Plus has no upper limit here; for the non-token kinds the
        // cap only comes from FixedUpdate.
        if (Objective.Qtde < 0) Objective.Qtde = 0;
    }
}
