/*
 * Shows a more-games screen that hides the canvas tagged OptionsMenu while open. Back re-enables
 * that canvas and destroys the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherGamesMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Canvas optionsMenu = GameObject.FindGameObjectWithTag ("OptionsMenu").GetComponent<Canvas>();
		optionsMenu.enabled = false;
	}

	public void backButtonPressed()
	{
		SoundManager.instance.PlayBackButtonSound();
		Canvas optionsMenu = GameObject.FindGameObjectWithTag("OptionsMenu").GetComponent<Canvas>();
		optionsMenu.enabled = true;
		Destroy (this.gameObject);
	}

	public void welrorixAppButtonPressed()
	{
		// Opens a store page through the operating system.
		Application.OpenURL("itms-apps:itunes.apple.com/mx/app/sample-app/id0000000000?mt=8");
	}
}
