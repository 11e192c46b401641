/*
 * Runs the options screen. Sound and vibration toggles are persisted in PlayerPrefs. Difficulty
 * levels 1–4 are browsed through GameManagerSingleton, purchase buttons start or restore
 * purchases, and sub-menus are spawned. The current level is held both here and in the singleton,
 * and the sprite, caption and color arrays are indexed by level minus one.
 */
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	public Button adsButton;
	public Button levelButton;
	public Text levelText;
	/// <summary>
	/// Filled in Start in level order: index 0 basic, 1 pro, 2 master, 3 easy.
	/// </summary>
	private string[] buttonText;
	private int level;
	private GameOverMenu gameOverMenu;

    /// <summary>
    /// Four entries each, indexed by level - 1 in setLevelButtonImage.
    /// </summary>
    public Sprite[] buttons = new Sprite[4];
    public Color[] buttonColors = new Color[4];

    public Button soundButton;
    public Sprite soundOn;
    public Sprite soundOff;

    public Button vibrationButton;
    public Sprite vibrationOn;
    public Sprite vibrationOff;

    public Text levelButtonText;

    public GameObject playMoreButton;
    public GameObject learnMenu;
    public GameObject playMore;
    public GameObject aboutPopup;
    bool isMuted;
    bool hasVibration;
    string muteKey = "muteKey";

    // Use this for initialization
    void Awake()
    {
        playMoreButton.SetActive(false);
    }

    void Start()
    {
		buttonText = new string[] { LocalizationManager.instance.GetLocalizedValue("basic_level"), 
			LocalizationManager.instance.GetLocalizedValue("pro_level"), 
			LocalizationManager.instance.GetLocalizedValue("master_level"), 
			LocalizationManager.instance.GetLocalizedValue("easy_level")};
		GameObject gameOverObject = GameObject.Find ("GameOver");
		if (gameOverObject)
			gameOverMenu = gameOverObject.GetComponent<GameOverMenu>();
        
        // A stored 1 means muted; a missing key reads 0, so sound is on by default.
        isMuted = PlayerPrefs.GetInt("soundPreference") != 0 ? true : false;
        changeSoundButtonState();

        // A stored 1 sets hasVibration; a missing key reads 0.
        hasVibration = PlayerPrefs.GetInt("vibratePreference") != 0 ? true : false;
        changeVibrationButtonState();

        // The level must be 1–4, since setLevelButtonImage indexes the arrays with level - 1; a
        // level of 0 would index -1 and throw.
        level = GameManagerSingleton.instance.level;
        setLevelButtonImage(level);

		Color dark = new Color (0.3f, 0.3f, 0.3f);

		int alreadyBought = PlayerPrefs.GetInt ("IAPAds");
		if (alreadyBought == 1) {
			adsButton.gameObject.SetActive (false);
		}
 	}

    void changeSoundButtonState()
    {
        if (!isMuted)
        {
            soundButton.GetComponent<Image>().sprite = soundOn;
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = soundOff;
        }
    }

    void changeVibrationButtonState()
    {
        if (!hasVibration)
        {
            vibrationButton.GetComponent<Image>().sprite = vibrationOn;
        }
        else
        {
            vibrationButton.GetComponent<Image>().sprite = vibrationOff;
        }
    }

    public void backButtonPressed()
	{
		SoundManager.instance.PlayBackButtonSound();
        GameObject dinoController = GameObject.Find("Dino");
        DinoController dinoControl = dinoController.GetComponent<DinoController>();
        // Allows the dino to open costumes again once this menu closes.
        dinoControl.canOpenCostumes = true;
        Destroy(gameObject);
	}

	/// <summary>
	/// Closes the menu unless level 2 or 3 is still locked, in which case the press does nothing.
	/// </summary>
	public void LevelButton()
	{
		switch (level) {
		case 1:
			setLevelTextDefault ();
			break;
		case 2:
			// PlayerPrefs returns 0 for a missing key, so a level never unlocked counts as locked.
			if (getLeveUnlocked ("level2Unlocked") == 0) {
				return;
			}
			break;
		case 3:
			if (getLeveUnlocked ("level3Unlocked") == 0) {
				return;
			}
			break;
		case 4:
			setLevelTextDefault ();
			break;
		}
		SoundManager.instance.PlayBackButtonSound();
		Destroy(gameObject);
	}

	/// <summary>
	/// For a locked level 2 or 3, shows a red unlock hint built from localized words and the
	/// ConstVars lock value; otherwise shows the black default caption.
	/// </summary>
	private void SetDifficulyText()
	{
		switch (level) {
		case 1:
			setLevelTextDefault ();
			break;
		case 2:
			if (getLeveUnlocked ("level2Unlocked") == 0) {
				levelButtonText.text = LocalizationManager.instance.GetLocalizedValue("unlock_level") + " " + ConstVars.kLevel2Lock + " " + LocalizationManager.instance.GetLocalizedValue("on") + " Basic";
				levelButtonText.color = Color.red;
			} else {
				setLevelTextDefault ();
			}
			break;
		case 3:
			if (getLeveUnlocked ("level3Unlocked") == 0) {
				levelButtonText.text = LocalizationManager.instance.GetLocalizedValue("unlock_level") + " " + ConstVars.kLevel3Lock + " " + LocalizationManager.instance.GetLocalizedValue("on") + " Pro";
				levelButtonText.color = Color.red;
			} else {
				setLevelTextDefault ();
			}
			break;
		case 4:
			setLevelTextDefault ();
			break;
		}
	}

	private void setLevelTextDefault()
	{
		levelButtonText.text = LocalizationManager.instance.GetLocalizedValue("difficulty");
		levelButtonText.color = Color.black;
	}

	public static int getLeveUnlocked(string levelKey)
	{
		// Returns 0 when the key has never been set.
		return PlayerPrefs.GetInt (levelKey);
	}
		
	// Called when increasing or decreasing the difficulty
	public void levelButtonPressed()
	{
		Analytics.CustomEvent("optionsDifficultyButtonPressed");
		// The singleton advances the level and writes the button text; the returned level drives
		// the image and caption.
		level = GameManagerSingleton.instance.setLevelButtonText (levelButton.GetComponentInChildren<Text>());
		setLevelButtonImage (level);
		SetDifficulyText ();
	}

	private void setLevelButtonImage(int index)
	{
		// Maps level 1–4 to array index 0–3.
		int tempIndex = index - 1;
		levelButton.GetComponent<Image>().sprite = buttons[tempIndex];
		levelText.text = buttonText [tempIndex];
		levelText.color = buttonColors [tempIndex];
	}

	public void leftArrowPressed()
	{
		SoundManager.instance.PlayScrollSound();

		GameManagerSingleton.instance.level--;
		// Wraps backwards, e.g. level 1 goes to 0 and becomes 4.
		if (GameManagerSingleton.instance.level <= 0) {
			GameManagerSingleton.instance.level = 4;
		}
		level = GameManagerSingleton.instance.level;
		// Persists the chosen level under "levelPlayed".
		PlayerPrefs.SetInt ("levelPlayed", level);
		setLevelButtonImage (level);
		SetDifficulyText ();
	}

	public void changeLevelText(int level)
	{
		Text levelText = levelButton.GetComponentInChildren<Text> ();
		// gameOverMenu is set only if a "GameOver" object existed in Start; otherwise this does
		// nothing.
		if (gameOverMenu)
			gameOverMenu.setLevelText (levelText, level);
	}

	public void rightArrowPressed()
	{
		SoundManager.instance.PlayScrollSound();

		levelButtonPressed ();

		SetDifficulyText ();
	}

	public void OnGetPurchasePressed()
	{
		Analytics.CustomEvent("optionsRestorePurchasesPressed");
		SoundManager.instance.PlayButtonSound ();
		Purchaser.instance.RestorePurchases ();
	}

    public void SoundButtonPressed()
    {
        Analytics.CustomEvent("optionsSoundButtonPressed");
        SoundManager.instance.PlayButtonSound();

        // Toggles from SoundManager's own flag rather than the local field, so the menu follows
        // state changed elsewhere.
        if (SoundManager.instance.isMuted)
        {
            isMuted = false;
            PlayerPrefs.SetInt("soundPreference", 0);
        }
        else
        {
            isMuted = true;
            PlayerPrefs.SetInt("soundPreference", 1);
        }

        SoundManager.instance.isMuted = isMuted;
        // stopMusic runs in both directions, after the new mute flag has been written.
        SoundManager.instance.stopMusic();
        changeSoundButtonState();
    }

    public void VibrationButtonPressed()
    {
        Analytics.CustomEvent("optionsVibrateButtonPressed");
        SoundManager.instance.PlayButtonSound();

        // Flips the flag and stores 1 for on or 0 for off.
        if (hasVibration)
        {
            hasVibration = false;
            PlayerPrefs.SetInt("vibratePreference", 0);
        }
        else
        {
            hasVibration = true;
            PlayerPrefs.SetInt("vibratePreference", 1);
        }
        changeVibrationButtonState();
    }

    public void OnAboutPressed()
    {
        Analytics.CustomEvent("optionsAboutButtonPressed");
        SoundManager.instance.PlayButtonSound();
        // Spawns the about popup at the world origin.
        GameObject.Instantiate(aboutPopup, Vector3.zero, Quaternion.identity);
    }

    public void OnFacebookPressed()
    {
        Analytics.CustomEvent("optionsFacebookButtonPressed");
        SoundManager.instance.PlayButtonSound();
        // Opens an external social page through the operating system.
        Application.OpenURL("https://www.facebook.com/samplegamestudio");
    }

    public void OnInstaPressed()
    {
        Analytics.CustomEvent("optionsInstagramButtonPressed");
        SoundManager.instance.PlayButtonSound();
        Application.OpenURL("https://www.instagram.com/samplegamestudio");
    }

    public void OnAdsPressed()
    {
        Analytics.CustomEvent("optionsNoAdsButtonPressed");
        SoundManager.instance.PlayButtonSound();

		int alreadyBought = PlayerPrefs.GetInt ("IAPAds");
		// The purchase flow starts only while the no-ads purchase is not recorded.
		if (alreadyBought == 0) {
			Purchaser.instance.BuyNoAds ();
		}
    }

    public void OnMoreGamesPressed()
    {
        Analytics.CustomEvent("optionsMoreGamesButtonPressed");
        SoundManager.instance.PlayButtonSound();
        // Spawned at the origin; it does not close this menu.
        GameObject.Instantiate(playMore, Vector3.zero, Quaternion.identity);
    }

    public void OnLearnButtonPressed()
    {
        Analytics.CustomEvent("optionsLearnButtonPressed");
        SoundManager.instance.PlayButtonSound();
        GameObject.Instantiate(learnMenu, Vector3.zero, Quaternion.identity);
    }
}
