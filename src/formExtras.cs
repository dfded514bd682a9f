/*
 * Handles the extras menu buttons: opening the privacy policy page in the browser, going to the
 * credits scene after saving, and showing the tutorial.
 */
using UnityEngine;

public class formExtras : MonoBehaviour {

	#region Buttons

	public void Privacy () {
		Application.OpenURL("http://www.studio.example/policy/");
	}

	public void Credits() {
		Dialogs.CloseDialog(gameObject);
		Main.main.Save();
		LoadingScreen.LoadLevel("credits");
	}

	public void Tutorial () {
		Main.main.ShowTutorial();
	}

	#endregion
}
