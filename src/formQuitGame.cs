/*
 * Button handlers for the quit dialog: quit the application, or close this dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class formQuitGame : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void CloseQuitGame()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
