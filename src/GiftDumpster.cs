/*
 * Runs a gift screen where the player spends coins to shake a dumpster and open it for a prize.
 * Start hides the main menu and greys the dumpster if the coin label shows too few coins.
 * buyButtonPressed deducts the price, saves it and plays the shake animation. openDumpster then
 * calls SetPrizeVisual, which loads the costume list through a coroutine and picks one at random.
 * A costume not yet earned is recorded and shown in a reward popup; an already earned one is paid
 * out as coins instead. After the prize the buy button becomes "OK", and both exit paths
 * re-activate the main menu and destroy this object.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class GiftDumpster : MonoBehaviour
{
	/// <summary>
	/// Found by name in Start and hidden while this screen is open; UseButtonPressed and
	/// backButtonPressed re-activate it, so Start must have run before either of them.
	/// </summary>
	private GameObject mainMenu;
    public GameObject dumpster;
    public GameObject buyButton;
	public GameObject useButton;
	public Text coinNumber;
	public GameObject dumpsterFront;
	public GameObject dumpsterBehind;
    public GameObject price;
    public Sprite coinPrize;
    public Sprite giftButton;
    List<CostumeModel> costumeList;
    CostumeModel model;
    public RectTransform backButton;
	/// <summary>
	/// Cost of one shake; it is written on the buy button in Start and compared against the coin
	/// label, not against PlayerPrefs.
	/// </summary>
	private int giftPrice = 100;
	/// <summary>
	/// Coin bonus candidates for an already earned costume; Random.Range with int bounds excludes
	/// the maximum, so only index 0 or 1 is drawn.
	/// </summary>
	private int[] prices = new int[]{50,75};
	/// <summary>
	/// Set by a successful purchase and cleared at the start of openDumpster, so the open sequence
	/// runs once per purchase.
	/// </summary>
	bool isBought;
	public Animator anim;
	public Button dumpsterButton;
	public RewardPopup reward;
	public GameObject confeti;
	/// <summary>
	/// With a total of 0.05 and a step of 0.002, MoveTo loops about 25 times, and each step waits
	/// at least one frame, so the real duration depends on frame rate.
	/// </summary>
	private float movementTime = 0.05f;
	private float lerpTime = 0.002f;
	/// <summary>
	/// Once true, the next buy-button press closes the screen instead of buying again.
	/// </summary>
	bool priceClaimed = false;
	void Start()
    {
        GameObject GUICamera = GameObject.Find("GuiCamera");
        Camera cam = GUICamera.GetComponent<Camera>();
        GetComponent<Canvas>().worldCamera = cam;
        isBought = false;
        price.SetActive(false);
		mainMenu = GameObject.Find("MainMenu");
		mainMenu.SetActive(false);
		buyButton.GetComponentInChildren<Text>().text = giftPrice.ToString();
		dumpsterButton.interactable = false;
		setCoinText();
		adjustTopForLongScreens();

		// Reads the label that setCoinText just filled from PlayerPrefs; e.g. 80 coins against a
		// price of 100 tints both dumpster images gray.
		int coins = int.Parse(coinNumber.text);
		if (coins >= giftPrice)
        {
			dumpster.GetComponent<Image> ().color = Color.white;
			dumpsterFront.GetComponent<Image> ().color = Color.white;
		}
		else
        {
			dumpster.GetComponent<Image> ().color = Color.gray;
			dumpsterFront.GetComponent<Image> ().color = Color.gray;
		}
    }
        
    void Update()
    {
        
    }

	public void adjustTopForLongScreens()
    {
        // Exact float comparison: only a ratio of exactly 0.85 shifts the back button and coin
        // label down.
        if (ConstVars.scaleRatio() == 0.85f)
        {
			moveUITransform (backButton);
			moveUITransform (coinNumber.GetComponent<RectTransform>());
        }
    }

	/// <summary>
	/// Lowers the transform by 35 local units per call; calling adjustTopForLongScreens twice would
	/// move it 70.
	/// </summary>
	public void moveUITransform(RectTransform transform)
    {
		Vector3 position = transform.localPosition;
		position.y -= 35;
		transform.localPosition = position;
    }

	void setCoinText()
	{
		int coins = PlayerPrefs.GetInt("ownedCoins");
		coinNumber.text = coins.ToString();
	}

	/// <summary>
	/// Persists the total and refreshes the coin text on the Background's ScreenSetup; this
	/// screen's own coinNumber label is not touched here, so callers update it themselves.
	/// </summary>
	void SaveCoins(int coins)
	{
		PlayerPrefs.SetInt ("ownedCoins", coins);
		ScreenSetup back = GameObject.Find("Background").GetComponent<ScreenSetup>();
		back.setCoinText ();
	}

	public void buyButtonPressed()
	{
		SoundManager.instance.PlayButtonSound();

		// The second press after the prize has been shown acts as a back press.
		if (priceClaimed) {
			backButtonPressed();
			return;
		}

		// Example: a label of 130 leaves 30, which is shown and saved below; with fewer than 100
		// nothing happens beyond the button sound.
		int coins = int.Parse(coinNumber.text);

		if (coins >= giftPrice) {
			SoundManager.instance.PlayTrashCanShaking();
			coins -= giftPrice;
			coinNumber.text = coins.ToString ();
			isBought = true;
			dumpsterButton.interactable = true;

			// Greys and disables the buy button so no second purchase can start while the prize is
			// pending; SetPrizeVisual turns it back on.
			buyButton.GetComponent<Image> ().color = Color.gray;
			buyButton.GetComponent<Button> ().interactable = false;
			buyButton.GetComponentInChildren<Text> ().color = Color.gray;
			SaveCoins (coins);

			mainMenu.GetComponent<MainMenu> ().showFreeTag ();
			// The shake starts right away, without waiting for the player to tap the dumpster.
			dumpsterPressed ();
		}
	}

	public void dumpsterPressed()
	{
		anim.Play("DumpsterShake");
	}

    public void openDumpster()
    {
		if (isBought) {
			startConfeti ();
			SoundManager.instance.StopTrashCanShaking ();
			SoundManager.instance.PlayUnlock();
			// Cleared before the asynchronous load, so a repeated call during loading does not
			// restart the sequence.
			isBought = false;
			dumpster.SetActive (false);
			dumpsterBehind.SetActive (true);
			dumpsterFront.SetActive (true);
			dumpsterFront.GetComponent<Image> ().color = Color.white;
			dumpsterBehind.GetComponent<Image> ().color = Color.white;
			price.GetComponent<Image> ().color = Color.white;
			SetPrizeVisual ();
		}
    }

    public void SetPrizeVisual()
    {
		// The callback runs only after the coroutine has filled costumeList; its bool argument is
		// ignored.
		readCostumeFile((bool completion) =>
        {
			// Picks uniformly from the list; an empty list gives Random.Range(0, 0) = 0, and the
			// indexing then throws.
			int index = UnityEngine.Random.Range(0, costumeList.Count);
			model = costumeList[index];

			string key = "achievementKey" + model.id;
			// PlayerPrefs.GetInt returns 0 for a missing key, so a costume never won counts as not
			// yet earned.
			bool isAchievement = PlayerPrefs.GetInt(key) != 0;

			if(isAchievement == false)
            {
				// Marks the costume as earned, so drawing it again later pays coins through
				// setMoneyPrice instead.
				PlayerPrefs.SetInt(key, 1);
				useButton.SetActive(true);
				useButton.GetComponentInChildren<Text>().text = LocalizationManager.instance.GetLocalizedValue("nice");
                price.GetComponentInChildren<Text>(true).text = string.Empty;

				Achievement achievement = AchievementSingletonManager.instance.getAchivementFromCostume(model);
                RewardPopup instance = Instantiate(reward, new Vector3(0, 0, 0), Quaternion.identity);
				instance.SetRewardData(achievement);
            }
            else
            {
                setMoneyPrice();
            }

			// Re-enables the buy button, greyed out in buyButtonPressed, as an "OK" button;
			// priceClaimed makes the next press close the screen.
			buyButton.GetComponent<Image>().color = Color.white;
			buyButton.GetComponent<Button>().interactable = true;
			buyButton.GetComponentInChildren<Text>().color = Color.white;

			buyButton.GetComponentInChildren<Text>().text = "OK";
			priceClaimed = true;
        });
    }

    void setMoneyPrice()
    {
        buyButton.GetComponent<Image>().sprite = giftButton;
        
        int index = UnityEngine.Random.Range(0, prices.Length);
        int giftAmount = prices[index];

        price.SetActive(true);
        price.GetComponent<Image>().sprite = coinPrize;
        price.GetComponentInChildren<Text>().text = "+" + giftAmount;

        // Starts from the saved total, which already has the price deducted; e.g. 30 saved plus a
        // 75 bonus stores 105, and setCoinText shows it.
        int coins = PlayerPrefs.GetInt("ownedCoins");
        coins += giftAmount;
        SaveCoins(coins);
        setCoinText();

		// Floats the prize image upward once the coins are credited.
		StartCoroutine(MoveTo());
    }

	public void UseButtonPressed()
	{
		// useButton is only activated in the new-costume branch above, so model holds the costume
		// just won and is applied to the dino before the screen closes.
		DinoController dino = GameObject.Find("Dino").GetComponent<DinoController>();
        dino.setCostumeFrames(model);
        mainMenu.SetActive(true);
        StopConfeti();
		SoundManager.instance.PlayBackButtonSound();
        Destroy(gameObject);
	}

    public void backButtonPressed()
    {
		// During game over, the GameOver canvas is shown again when this screen closes.
		if (GameManagerSingleton.instance.gameOver)
        {
			Canvas canvas = GameObject.Find("GameOver").GetComponent<Canvas>();
            canvas.enabled = true;
        }
		// Refreshes the background coin text so it shows any spend or bonus from this screen.
		GameObject.Find("Background").GetComponent<ScreenSetup>().setCoinText();
        StopConfeti();
        mainMenu.SetActive(true);
		SoundManager.instance.PlayBackButtonSound();
        Destroy(gameObject);
    }

	IEnumerator MoveTo()
	{
		float timeEllapsed = 0;
		Vector3 origin = price.transform.position;
		// The target is 10 world units above the start point; x and z stay fixed.
		Vector3 destination = new Vector3(origin.x, origin.y + 10, origin.z);

		while (timeEllapsed < movementTime)
		{
			price.transform.position = Vector3.Lerp(origin, destination, timeEllapsed / movementTime);
			timeEllapsed += lerpTime;
			// Because elapsed time advances by the fixed step rather than by real time, the final
			// position is short of the destination by one step.
			yield return new WaitForSeconds(lerpTime);
		}
	}

	public void startConfeti()
	{
		// Overwrites the field with the spawned instance, so StopConfeti later stops that copy; it
		// is then tilted 37 degrees about z.
		confeti = Instantiate (confeti, new Vector3 (1.5f, 5.6f, 0), Quaternion.identity);
		confeti.transform.Rotate (0, 0, 37);
	}

	private void StopConfeti()
	{
		ParticleSystem[] systems = confeti.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem system in systems)
		{
			system.Stop();
			// Clear(true) also clears child systems and removes particles already on screen, not
			// just new emission.
			system.Clear(true);
		}
	}

    public void readCostumeFile(Action<bool> onCompletion)
    {
        // Wraps the coroutine and always reports true to the caller, whatever the load produced.
        StartCoroutine(GetJsonDataAndroid((success) =>
        {
            onCompletion(true);
        }));
    }

    IEnumerator GetJsonDataAndroid(Action<bool> onCompletion)
    {
		string filePath = Path.Combine(Application.streamingAssetsPath, "GiftCostumes.json");
        // WWW is used because on Android streamingAssetsPath points inside the package and cannot
        // be read with File APIs.
        WWW www = new WWW(filePath);
        yield return www;

        // The text is deserialized without a check, so a failed request leaves whatever Json.NET
        // returns for that text.
        costumeList = JsonConvert.DeserializeObject<List<CostumeModel>>(www.text);
        www.Dispose();
        onCompletion(true);

    }

    void loadJsonFromFile(string pathAppend)
    {
        // Synchronous alternative that reads from Application.dataPath plus the suffix; if the
        // file is absent, costumeList stays unchanged.
        string path = System.IO.Path.Combine(Application.dataPath + pathAppend, "GiftCostumes.json");

        if (System.IO.File.Exists(path))
        {
            string dataAsJson = System.IO.File.ReadAllText(path);
            costumeList = JsonConvert.DeserializeObject<List<CostumeModel>>(dataAsJson);
        }
    }
}
