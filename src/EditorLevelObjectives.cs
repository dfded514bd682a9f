/*
 * Stacks the visible objective widgets in one column and counts how many have a positive quantity,
 * redoing both every FixedUpdate.
 */
using UnityEngine;

public class EditorLevelObjectives : MonoBehaviour
{
    public GameObject[] Objectives;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // Positions start at (-40, -50) and drop 34 for each shown widget, so the third sits at y
        // -118; hidden zero-scale widgets take no slot.
        var xpos = -40;
        var ypos = -50;
        Board.board.Info.TotalObjectivesNoLevelItem = 0;
        foreach (var _go in Objectives)
        {
            if (_go.transform.localScale == Vector3.zero) continue;

            if (_go.GetComponent<EditorBoardObjective>().Objective.Qtde > 0)
                Board.board.Info.TotalObjectivesNoLevelItem++;

            _go.GetComponent<RectTransform>().anchoredPosition = new Vector3(xpos, ypos, -1);


            ypos -= 34;
        }
    }

    private void OnEnable()
    {
        if (BoardEditor.instance) BoardEditor.instance.UpdateBoardObjectives();
    }

    public void Close()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
