/*
 * Shows an error dialog with a given message. Awake stores the instance statically so other code
 * can call Show, which sets the text before opening the dialog.
 */
using TMPro;
using UnityEngine;

public class formError : MonoBehaviour {
	public static formError instance;
	public TextMeshProUGUI message;
	void Awake () {
		instance = this;
	}

	void Update () {
	}

	public void Show (string text) {
		message.text = text;
		Dialogs.ShowDialog (GetComponent<Dialog>());
	}

	#region Buttons

	public void CloseError () {
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

	#endregion
}
