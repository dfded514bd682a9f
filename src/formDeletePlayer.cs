/*
 * Confirms or cancels deleting the player selected in the main menu's player list.
 */
using UnityEngine;

public class formDeletePlayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	#region Buttons

	public void DeletePlayerOk () {
		// After removal the last remaining player becomes active (with three left the index is 2);
		// the list is then redrawn and saved.
		Main.main.SaveData.playerList.RemoveAt(MainMenu_Players.instance.SelectedIndex);
		Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
		MainMenu_Players.instance.UpdatePlayerList();
		Main.main.Save();
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

	public void DeletePlayerCancel () {
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

	#endregion
}
