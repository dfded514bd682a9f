/*
 * Runs the player-profile picker in the main menu by mirroring the saved player list onto up to
 * six fixed toggle slots under Background. UpdatePlayerList runs each time the panel is enabled
 * and fills the slots in list order. It marks the slot of the current player and stores that
 * position in SelectedIndex, which Ok writes back as the active player and Delete uses to name the
 * profile in its confirmation dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using TMPro;
using DarkTonic.MasterAudio;
using Event = UnityEngine.Event;
using I2.Loc;

public class MainMenu_Players : MonoBehaviour
{
	public Button btDelete;
	public Button btNew;
	public TextMeshProUGUI deleteplayertext;
	public Dialog dialogDeletePlayer;
	
	/// <summary>
	/// Assigned in Start, so it is null until this component's first frame.
	/// </summary>
	public static MainMenu_Players instance;
	public GameObject Background;
	public ToggleGroup ToggleGroup;
	
	void Start()
	{
		instance = this;
	}
	void OnEnable()
    {
        UpdatePlayerList();
    }
	public void UpdatePlayerList()
	{
		// Starts from the saved active index. A slot whose name matches the current player
		// overrides it below.
		if (Main.main.SaveData.playerList.Count > 0)
		{
			SelectedIndex = Main.main.SaveData.ActivePlayerIndex;
		}
		// Switch-off is allowed only while every toggle is cleared. It is turned off again at the
		// end so the group keeps one slot selected.
		ToggleGroup.allowSwitchOff = true;
		foreach (var toggle in PlayersList)
		{
			toggle.isOn = false;
			toggle.interactable = false;
		}
		int Number = 1;
		int index = 0;
		foreach (var player in Main.main.SaveData.playerList)
        {
			// Slots are found by the child names "Player1", "Player2" and so on. Number only
			// advances when a slot exists, while index counts every saved player.
			Transform item = Background.gameObject.transform.Find("Player" + Number);
			if (item)
			{
				item.transform.Find("ButtonLabel").GetComponent<TextMeshProUGUI>().text = player.SaveData.Name;
				if (Main.main.Player != null)
				{
					if (player.SaveData.Name == Main.main.Player.SaveData.Name)
					{
						item.GetComponent<Toggle>().isOn = true;
						SelectedIndex = index;
					}
					else
					{
						item.GetComponent<Toggle>().isOn = false;

					}
				}
				item.gameObject.GetComponent<Toggle>().interactable = true;
				item.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
				Number++;
			}
			index++;
		}

		// Empties the unused slots. For example, with 3 players Number ends at 4, so Player4 to
		// Player6 get a hidden label and a disabled, unchecked toggle.
		for (int i = Number; i <= 6; i++)
        {
			Background.gameObject.transform.Find("Player" + i).transform.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
			Background.gameObject.transform.Find("Player" + i).transform.gameObject.GetComponent<Toggle>().interactable = false;
			Background.gameObject.transform.Find("Player" + i).transform.gameObject.GetComponent<Toggle>().isOn = false;
		}

		UpdateButtonStates();
		ToggleGroup.allowSwitchOff = false;
	}
	private void UpdateButtonStates()
    {
		// A new profile is allowed only below 5 players, and deletion only while more than one
		// remains, so the last profile can never be deleted.
		btNew.interactable = Main.main.SaveData.playerList.Count < 5;
		btDelete.interactable = Main.main.SaveData.playerList.Count > 1;
	}
	public void New()
	{
		 Dialogs.ShowDialog(MainMenu.instance.formCreatePlayer);
	}
	public void Ok()
	{
		Main.main.SaveData.ActivePlayerIndex = SelectedIndex;
		Dialogs.CloseDialog(gameObject.GetComponent<Dialog>());
	}
	public void Delete()
	{
		deleteplayertext.text = string.Format(LocalizationManager.GetTranslation("areyousuredeleteplayer"), Main.main.SaveData.playerList[SelectedIndex].SaveData.Name);
		Dialogs.ShowDialog(dialogDeletePlayer);
		
	}
	public List<Toggle> PlayersList = new List<Toggle>();
	public int SelectedIndex = -1;
	void FixedUpdate()
    {

    }
	/// <summary>
	/// Clicks on empty slots are ignored because those toggles are not interactable.
	/// </summary>
	public void SetSelectedIndex(int index)
    {
		if (PlayersList[index].interactable)
        {
			SelectedIndex = index;
			PlayersList[index].isOn = true;
        }

	}
}
