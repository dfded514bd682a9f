/*
 * Lets the player choose Relaxed, Challenge or Timed mode with three toggles. Ok saves the choice
 * and opens the difficulty dialog next, while Cancel restores the mode captured when the dialog
 * opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class formGameMode : MonoBehaviour {
	public List<Toggle> GameModes = new List<Toggle>();
	GameMode oldGameMode;

	// Use this for initialization
	void Start () {
	}
	
	
	// Update is called once per frame
	void FixedUpdate () {
		
	}

	public void OnEnable () {
		oldGameMode = Main.main.Player.SaveData.GameMode;
		GameModes[0].isOn=false;
		GameModes[1].isOn=false;
		GameModes[2].isOn=false;
		// Toggle order must follow the GameMode enum, whose numeric value picks the toggle to
		// switch on.
		GameModes[(int)Main.main.Player.SaveData.GameMode].isOn = true;
	}

	public void Ok () {
		if (GameModes[0].isOn)
			Main.main.Player.SaveData.GameMode = GameMode.gmRelaxed;
		if (GameModes[1].isOn)
			Main.main.Player.SaveData.GameMode = GameMode.gmChallenge;
		if (GameModes[2].isOn)
			Main.main.Player.SaveData.GameMode = GameMode.gmTimed;
		Main.main.Save();
		Dialogs.CloseDialog(GetComponent<Dialog>());
		// Difficulty is only asked for after a confirmed mode.
		Dialogs.ShowDialog(Main.main.formDifficulty);
	}

	public void Cancel () {
		Main.main.Player.SaveData.GameMode = oldGameMode;
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

}
