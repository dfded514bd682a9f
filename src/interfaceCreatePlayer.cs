/*
 * Dialog that creates a named player: it rejects a blank or existing name, adds the player and
 * makes it active. It then hides the player list, opens the game-mode dialog and saves.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class interfaceCreatePlayer : MonoBehaviour
{
    public Button btCancel;
    public TMP_InputField edName;

    // Use this for initialization
    private void Start()
    {
        // Makes the input field's caret fully transparent.
        edName.GetComponentInChildren<TMP_SelectionCaret>().color = new Color(1, 1, 1, 0);
    }

    // Update is called once per frame
    public void Update()
    {
    }

    public void NewPlayerOk()
    {
        if (edName.text == "")
        {
            MainMenu.instance.formError.Show(LocalizationManager.GetTranslation("playernameblank"));
            return;
        }
        // Duplicate names are refused, with the name inserted into the translated message.
        if (Main.main.SaveData.TemPlayer(edName.text))
        {
            MainMenu.instance.formError.Show(string.Format(LocalizationManager.GetTranslation("alreadyexists"), edName.text));

            return;
        }
        Main.main.SaveData.playerList.Add(new Player(edName.text));
        // The new player is last in the list, so Count - 1 makes it the active player.
        Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;

        // Taken off the modal list before it is hidden, so the dialog system no longer treats the
        // player list as open.
        Dialogs.Modals.Remove(MainMenu.instance.formPlayers.GetComponent<Dialog>());
        MainMenu.instance.formPlayers.gameObject.SetActive(false);
        Dialogs.CloseDialog(GetComponent<Dialog>());
        Dialogs.ShowDialog(Main.main.formGameMode);
        // Saved only after the dialogs change, so a rejected name is never written.
        Main.main.Save();
    }

    private void OnEnable()
    {
        // With no players yet, Cancel is hidden and the first player can't be skipped.
        btCancel.gameObject.SetActive(Main.main.SaveData.playerList.Count > 0);
        edName.text = "";
        // Called by method name after 0.3s; renaming ShowKeyboard would break this call without a
        // compile error.
        Invoke("ShowKeyboard", 0.3f);
    }

    public void ShowKeyboard()
    {
        edName.Select();
        edName.ActivateInputField();
        // Opens the on-screen keyboard, starting from the field's text, which OnEnable has just
        // emptied.
        TouchScreenKeyboard.Open(edName.text);
    }

    public void CloseNewPlayer()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
