/*
 * Runs the game-over screen: Start reads the current level from GameManagerSingleton, fills the
 * level button and primes a six-second continue countdown that Update ticks down once runCountdown
 * starts it. When the countdown expires or the player taps retry, endRetryCountdown reveals the
 * options panel and vibrates. While isAdShown is set, AnimateGameOverText does nothing. The level
 * chosen with the arrows is read and written through GameManagerSingleton.instance.level, and
 * unlock flags are kept in PlayerPrefs. OnRetryClick reloads scene 1 only after
 * hasFinishedDisplaying has been called and only when the chosen level is unlocked.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameOverMenu : MonoBehaviour {

	public string ScreenshotName = "screenshot";
	private Animator anim;
	/// <summary>
	/// Cleared by ShowNewTag, so no garbage rain spawns once the new-record tag has been shown.
	/// </summary>
	bool canGarbageRain = true;
	bool firstRetry = true;
	public DinoController dino;
	/// <summary>
	/// Indexed by level minus one, so levels 1 to 4 map to slots 0 to 3.
	/// </summary>
	public Sprite[] buttons = new Sprite[4];
	public Color[] buttonColors = new Color[4];

	string[] buttonText;

	public Button levelButton;
	public Text levelLockedText;
	public ScrollMenuScript storeMenu;	
	public GameObject pauseButton;

	public GameObject gameOverText;
	public Text retryText;
	public GameObject newText;
	public GameObject trophy;
	public GameObject confeti;
	public GameObject optionsPanel;
	Animator panelAnim;
	public GameObject continuePanel;
	public GameObject garbageRain;
	public Image scoreShine;
	public Image bestScore;
	public UnityAdManager adManager;

	bool startCountdown;
	int level;
	float timeInSecs;
	/// <summary>
	/// Counts the whole seconds not yet announced, so each countdown sound plays once per second
	/// rather than once per frame.
	/// </summary>
	int totalTime = 6;
	Text timer;
	public bool hasFinishedDisplay;
	/// <summary>
	/// Set while a rewarded ad plays and cleared by retryCurrentGame; it stops AnimateGameOverText
	/// from showing the panel over the ad.
	/// </summary>
	bool isAdShown;

	// Use this for initialization
	void Start () {
		// Order matches buttons and buttonColors, so the fourth entry is the label for level 4.
		buttonText = new string[] {LocalizationManager.instance.GetLocalizedValue("basic_level"), LocalizationManager.instance.GetLocalizedValue("pro_level"), LocalizationManager.instance.GetLocalizedValue("master_level"),LocalizationManager.instance.GetLocalizedValue("easy_level")};
		timeInSecs = totalTime;
		anim = this.gameObject.GetComponent<Animator>();
		panelAnim = optionsPanel.GetComponent<Animator>();
		level = GameManagerSingleton.instance.level;
		setLevelButtonImage(level);
		initCountDownTimer();
		continuePanel.SetActive(false);
		gameOverText.SetActive(false);
		retryText.text = LocalizationManager.instance.GetLocalizedValue("tap_to_recycle");
	}

	/// <summary>
	/// Trace: totalTime 6 and timeInSecs 5.5 give floor 5 &lt; 6, so totalTime becomes 5 and one
	/// sound plays. The sound plays six times in all, down to totalTime 0, and then the totalTime
	/// &gt; 0 check stops it.
	/// </summary>
	void Update() {
		if (startCountdown) {
			timeInSecs -= Time.deltaTime;
			int time = Mathf.FloorToInt(timeInSecs);
			if (time < totalTime && totalTime > 0) {
				totalTime--;
				SoundManager.instance.PlayCountDown();
			}
			// endRetryCountdown resets timeInSecs to 0, so the label below shows "0" rather than a
			// negative number.
			if (timeInSecs < 0) {
				endRetryCountdown();
			}
			// The int cast truncates, so 5.9 seconds displays as 5.
			int roundTime = (int)timeInSecs;
			timer.text = roundTime.ToString();
		}
	}

	void endRetryCountdown () {
		startCountdown = false;
		timeInSecs = 0;
		AnimateGameOverText();
		gameOverVibration();
		continuePanel.SetActive(false);
	}

	public void createGarbageRain() {
		if (canGarbageRain) {
			Instantiate(garbageRain, Vector3.zero, Quaternion.identity);
		}
	}

	void initCountDownTimer () {
		timer = GameObject.Find("Timer").GetComponent<Text>();
		timer.text = timeInSecs.ToString();
	}

	public void runCountdown() {
		continuePanel.SetActive(true);
		startCountdown = true;
		firstRetry  = false;
		
	}

	public bool FirstRetry {
		get {
			return firstRetry;
		}
	}

	#region  BUTTON CALLBACKS

	public void OnAdsClick () {
		SoundManager.instance.PlayButtonSound();
		// PlayerPrefs.GetInt returns 0 for a missing key, so the purchase starts unless the flag
		// has been stored as non-zero.
		int isNoAds = PlayerPrefs.GetInt("IAPAds");
		if (isNoAds == 0) {
			Analytics.CustomEvent("gameoverNoAdsButtonPressed");
			Purchaser.instance.BuyNoAds();
		}
	}


	public void OnRetryClick () {
		Analytics.CustomEvent("gameoverTapTpRestartButonPressed");
		SoundManager.instance.PlayButtonSound();
		// A tap during the countdown first ends it, which shows the options panel.
		if (startCountdown) {
			endRetryCountdown();
		}
		if (hasFinishedDisplay) {
			// Levels 1 and 4 have no unlock key, so they always pass this check.
			switch(level){
				case 2:
					if (getLeveUnlocked("level2Unlocked") == 0) {
						return;
					}
					break;
				case 3:
					if (getLeveUnlocked("level3Unlocked") == 0) {
						return;
					}
					break;
			}
			GameManagerSingleton.instance.ResetGameStateProperties();
			SceneManager.LoadScene(1);
		}
	}

	void SetDifficulyText(){
		switch(level){
			case 1:
				setLevelTextDefault();
				break;
			case 2:
				if (getLeveUnlocked("level2Unlocked") == 0) {
					// The message includes the score threshold from ConstVars and the level on
					// which it must be reached.
					levelLockedText.text = LocalizationManager.instance.GetLocalizedValue("unlock_level") +" "+ ConstVars.kLevel2Lock +" "+ LocalizationManager.instance.GetLocalizedValue("on") + " Basic";
					levelLockedText.color = Color.red;
				} else {
					setLevelTextDefault();
				}
			break;
		case 3:
				if (getLeveUnlocked("level3Unlocked") == 0) {
					levelLockedText.text = LocalizationManager.instance.GetLocalizedValue("unlock_level") +" "+ ConstVars.kLevel3Lock +" "+ LocalizationManager.instance.GetLocalizedValue("on") + " Pro";
					levelLockedText.color = Color.red;
				} else {
					setLevelTextDefault();
				}
			break;
		case 4:
				setLevelTextDefault();
			break;
		}
		
	}

	void setLevelTextDefault(){
		levelLockedText.text = LocalizationManager.instance.GetLocalizedValue("difficulty");
		levelLockedText.color = Color.black;
	}

	public void OnStoreClick () {
		Analytics.CustomEvent("gameoverOutfitButtonPressed");
		SoundManager.instance.PlayButtonSound();
		GameObject go = GameObject.Find("GameOver");
		// The canvas and scaler stay off until gameOverCanvasScaler turns them back on.
		go.GetComponent<Canvas>().enabled = false;
		go.GetComponent<CanvasScaler>().enabled = false;
		ScrollMenuScript store = Instantiate(storeMenu, new Vector3(0,0, 0), Quaternion.identity);
	}

	public void OnShareClick () {
		Analytics.CustomEvent("gameoverShareButtonPressed");
		SoundManager.instance.PlayButtonSound();
		ShareScreenshotWithText(string.Empty);
	}

	#endregion
	public static int getLeveUnlocked(string levelKey) {
		return PlayerPrefs.GetInt(levelKey);
	}

	public void OnLevelButtonClick() {
		Analytics.CustomEvent("gameoverLevelButtonPressed");
		// GameManagerSingleton chooses the next level and writes its label; this class then
		// restyles the button to match the returned level.
		level = GameManagerSingleton.instance.setLevelButtonText(levelButton.GetComponentInChildren<Text>());
		setLevelButtonImage(level);
		SetDifficulyText();
	}

	public void setLevelButtonImage(int index){
		// Expects a level from 1 to 4; level 0 or 5 would index outside the four-entry arrays.
		int buttonIndex = index -1;
		levelButton.GetComponent<Image>().sprite = buttons[buttonIndex];
		levelButton.GetComponentInChildren<Text>().text = buttonText[buttonIndex];
		levelButton.GetComponentInChildren<Text>().color = buttonColors[buttonIndex];
	}
	public void setLevelButtonImage() {
		level = GameManagerSingleton.instance.level;
		setLevelButtonImage(level);
	}

	public void startConfeti () {
		// Replaces the prefab reference with the spawned instance, which retryCurrentGame later
		// stops and clears.
		confeti = Instantiate(confeti , new Vector3 (1.5f, 5.6f, 0), Quaternion.identity);
		confeti.transform.Rotate(0,0,37);
	}

	public void ShareScreenshotWithText(string text){
		string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
		// Removing the old file makes delayedShare wait for the new capture instead of finding the
		// previous image at once.
		if (File.Exists(screenShotPath)) {
			File.Delete(screenShotPath);
		}
		ScreenCapture.CaptureScreenshot(ScreenshotName);
		StartCoroutine(delayedShare(screenShotPath,text));
	}

	private IEnumerator delayedShare(string screenShotPath, string text){
		// Checks every 0.2 seconds with no time limit until the capture appears at the path.
		while(!File.Exists(screenShotPath)){
			yield return new WaitForSeconds(0.2f);
		}
		new NativeShare().AddFile(screenShotPath).SetTitle(text).Share();
	}

	public void AnimateGameOverText () {
		if (!isAdShown) {
			optionsPanel.SetActive(true);
			gameOverText.SetActive(true);
			setLevelButtonImage();
			panelAnim.SetTrigger("gameOverPanelAnimation");
			anim.Play("GameOverTextShrink");
		}
	}

	public void adjustTopForLongScreens () {
		// This is an exact float comparison, so only a ratio of exactly 0.85 moves the trophy and
		// the tag down 35 units.
		if (ConstVars.scaleRatio() == 0.85f) {
			moveUITransform(trophy.GetComponent<RectTransform>());
			moveUITransform(newText.GetComponent<RectTransform>());
		}
	}

	public void moveUITransform (RectTransform transform) {
		Vector3 temp = transform.localPosition;
		temp.y = temp.y - 35f;
		transform.localPosition = temp;
	}

	public void ShowNewTag () {
		canGarbageRain = false;
		newText.SetActive(true);
		trophy.SetActive(true);
		adjustTopForLongScreens();
	}

	public void leftArrowPressed() {
		SoundManager.instance.PlayScrollSound();
		GameManagerSingleton.instance.level --;
		// Wraps from level 1 back to level 4 and saves the choice as levelPlayed.
		if (GameManagerSingleton.instance.level <= 0) {
			GameManagerSingleton.instance.level = 4;
		}
		level = GameManagerSingleton.instance.level;
		PlayerPrefs.SetInt("levelPlayed", level);
		setLevelButtonImage(level);
		SetDifficulyText();
	}

	public void rightArrowPressed() {
		SoundManager.instance.PlayScrollSound();
		OnLevelButtonClick();
	}

	public void gameOverVibration() {
		// A stored 0, or a missing key, means vibration is on.
		bool isVibrateOn = PlayerPrefs.GetInt("vibratePreference") == 0 ? true : false;
		if (isVibrateOn) {
			Handheld.Vibrate();
			Handheld.Vibrate();
			Handheld.Vibrate();
		}
	}

	public void showRewardedVideo() {
		if (adManager.isAdvertisementReady()) {
			Analytics.CustomEvent("gameplayRetryButonPressed");
			isAdShown = true;
			disableCanvas(true);
			// Zeroing the time means Update reaches its expiry branch on the next frame if
			// startCountdown is still set.
			timeInSecs = 0f;
			adManager.ShowAd(string.Empty, false);
		} else {
			setLevelButtonImage();
			endRetryCountdown();
			createGarbageRain();
		}
	}

	public void retryCurrentGame () {
		isAdShown = false;
		GameManagerSingleton.instance.gameOver = false;
		dino.isGameOver = false;
		dino.startThrowingGarbage(false);
		pauseButton.SetActive(true);
		scoreShine.enabled = false;
		bestScore.GetComponentInChildren<Text>().enabled = false;
		bestScore.enabled = false;
		ParticleSystem[] confetiReset = confeti.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem confetiRestSystem in confetiReset) {
			confetiRestSystem.Stop();
			confetiRestSystem.Clear(true);
		}
	}

	public void hasFinishedDisplaying() {
		hasFinishedDisplay = true;
	}

	/// <summary>
	/// A level-unlock popup takes priority, so the reward popup is tried only when none was shown;
	/// either one triggers confetti.
	/// </summary>
	public void showRewardPopups() {
		bool hasDisplayedLevelUnlocked = AchievementSingletonManager.instance.showLevelUnlockedPopup(getLevelUnlocked(GameManagerSingleton.instance.level));
		bool hasDisplayedRewardPopup = false;
		if (!hasDisplayedLevelUnlocked) {
			hasDisplayedRewardPopup = AchievementSingletonManager.instance.showRewardPopup();
		}
		if (hasDisplayedRewardPopup || hasDisplayedLevelUnlocked) {
			startConfeti();
		}
	}

	/// <summary>
	/// Returns the level newly unlocked by this score, otherwise 0. For example, level 1 with score
	/// &gt;= kLevel2Lock stores level2Unlocked = 1 and returns 2, and a later call returns 0
	/// because the flag is already set. Level 4 returns 1 on every qualifying call without storing
	/// anything, and level 3 always returns 0.
	/// </summary>
	public int getLevelUnlocked (int level) {
		if (level == 1) {
			if (GameManagerSingleton.instance.score >= ConstVars.kLevel2Lock) {
				if (PlayerPrefs.GetInt("level2Unlocked") == 1) {
					return 0;
				}
				PlayerPrefs.SetInt("level2Unlocked" , 1);
				return 2;
			}
		} else if (level == 2) {
			if (GameManagerSingleton.instance.score >= ConstVars.kLevel3Lock) {
				if (PlayerPrefs.GetInt("level3Unlocked") == 1) {
					return 0;
				}
				PlayerPrefs.SetInt("level3Unlocked" , 1);
				return 3;
			}
		} else if (level == 4) {
			if (GameManagerSingleton.instance.score >= ConstVars.kLevel1Lock) {
				return 1;
			}
		}
		return 0;
	}

	public void hasFinishedTextAnimation () {
		SoundManager.instance.PlayGameOverText();
	}

	public void setLevelText (Text levelText, int level){
		switch(level){
			case 1:
				levelText.text = "Basic";
				break;
			case 2:
				levelText.text = "Pro";
				break;
			case 3:
				levelText.text = "Master";
				break;
		}
	}

	private void disableCanvas(bool isDisabled) {
		// Finds the GameOver object by name rather than using this component, the same object that
		// OnStoreClick hides.
		GameOverMenu gameOver = GameObject.Find("GameOver").GetComponent<GameOverMenu>();
		Canvas canvas = gameOver.GetComponent<Canvas>();
		canvas.enabled = !isDisabled;
	}

	public void gameOverCanvasScaler () {
		this.GetComponent<Canvas>().enabled = true;
		GetComponent<Canvas>().pixelPerfect = true;
		this.GetComponent<CanvasScaler>().enabled = true;
	}

}
