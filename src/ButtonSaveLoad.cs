/*
 * Handles a level button whose GameObject name is the level number. After closing the topmost
 * dialog, it either loads that level or saves the current board under that number and variant.
 */
using UnityEngine;

public class ButtonSaveLoad : MonoBehaviour
{
    public bool Expert;

    public void LoadLevel()
    {
        if (Dialogs.Modals.Count > 0) Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);

        BoardSaveLoad.Load(int.Parse(name), Expert);
    }

    public void SaveOk()
    {
        if (Dialogs.Modals.Count > 0) Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);

        Board.board.Info.Level = int.Parse(name);
        Board.board.Info.Expert = Expert;
        BoardEditor.instance.SaveOk();
    }
}
