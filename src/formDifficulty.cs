/*
 * Lets the player pick Casual or Expert difficulty with two toggles. Ok saves the choice, and
 * Cancel restores the value captured when the dialog opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class formDifficulty : MonoBehaviour {
	public List<Toggle> Difficulties = new List<Toggle>();
	Difficulty oldDifficulty;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		
	}

	public void OnEnable () {
		oldDifficulty = Main.main.Player.SaveData.Difficulty;
		Difficulties[0].isOn=false;
		Difficulties[1].isOn=false;
		// Toggle order must match the Difficulty enum, since its numeric value indexes the list.
		Difficulties[(int)Main.main.Player.SaveData.Difficulty].isOn = true;
	}

	public void Ok () {
		if (Difficulties[0].isOn)
			Main.main.Player.SaveData.Difficulty = Difficulty.Casual;
		// If both toggles were on, Expert would win because it is checked last.
		if (Difficulties[1].isOn)
			Main.main.Player.SaveData.Difficulty = Difficulty.Expert;
		Main.main.Save();
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

	public void Cancel () {
		Main.main.Player.SaveData.Difficulty = oldDifficulty;
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

}
