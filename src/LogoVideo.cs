/*
 * Starts the logo scene by loading the localized text file for the system language. Scene index 1
 * is loaded either when the video passes a seek position or when the logo-finished coroutine sees
 * localization ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoVideo : MonoBehaviour {

    public MediaPlayerCtrl logoVideo;
    private bool passVideo;

	// Use this for initialization
	void Start () 
    {
		// An English system, for example, gives localizedText_English.json.
		string localizationFileName = "localizedText_" + Application.systemLanguage.ToString() + ".json";
		LocalizationManager.instance.LoadLocalizedText(localizationFileName);
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}

    void checkVideoEnding()
    {
        try
        {
            int seekPosition = logoVideo.GetSeekPosition();
            if (seekPosition > 2300 && !passVideo)
            {
                // The flag makes the scene load happen only once, even if this check runs again.
                passVideo = true;
                SceneManager.LoadScene(1);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("logo video is null " + e);
        }
    }

	public IEnumerator OnLogoFinished () {
		// Yields one frame at a time until localization is ready, so the next scene never starts
		// without its text.
		while(!LocalizationManager.instance.GetIsReady())
			yield return null;

		SceneManager.LoadScene(1);
	}
}
