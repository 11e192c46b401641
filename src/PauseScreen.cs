/*
 * Runs the pause menu. Resuming spawns the PauseHold countdown and destroys this screen, leaving
 * time paused until the countdown ends. Back-to-main restores time and triggers the GameOverMenu
 * retry. The no-ads button is hidden once bought, and pressing it starts the purchase only if not
 * yet bought.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
	public PauseHold pauseHold;
	public Button adsButton;
    // Use this for initialization
    void Start()
    {
		Color dark = new Color (0.3f, 0.3f, 0.3f);

		int alreadyBought = PlayerPrefs.GetInt ("IAPAds");
		if (alreadyBought == 1) {
			adsButton.gameObject.SetActive (false);
		}
    }

    public void OnPuasePressed()
    {
        Analytics.CustomEvent("pausePlayPressed");
        SoundManager.instance.PlayButtonSound();
        // Time stays paused until the spawned countdown reaches zero.
        Instantiate(pauseHold, new Vector3(0, 0, 0), Quaternion.identity);
        Destroy(this.gameObject);
    }

    public void onBackToMainMenu()
    {
        Analytics.CustomEvent("pauseBackToMainPressed");
        SoundManager.instance.PlayButtonSound();
        Time.timeScale = 1.0f;
        GameObject overMenu = GameObject.Find("GameOver");
        GameOverMenu gameOverMenu = overMenu.GetComponent<GameOverMenu>();
        // Set before OnRetryClick so the retry runs with the display marked as finished.
        gameOverMenu.hasFinishedDisplay = true;
        gameOverMenu.OnRetryClick();
    }

	public void onNoAdsPressed()
	{
        Analytics.CustomEvent("pauseNoAdsPressed");
        SoundManager.instance.PlayButtonSound();
		int alreadyBought = PlayerPrefs.GetInt ("IAPAds");
		if (alreadyBought == 0) {
			Purchaser.instance.BuyNoAds ();
		}
	}
}
