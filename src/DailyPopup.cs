/*
 * Shows the daily reward popup. It reads the player's consecutive-day count, loads the costume
 * list from a JSON file in streaming assets, and then either unlocks the costume whose day count
 * matches or grants a random coin amount. Coins are added to the stored total and shown in the
 * on-screen counter, while unlocked costumes are marked in PlayerPrefs. The buttons then apply the
 * costume to the dino, share its preview image, or close the popup, stopping the confetti first.
 * configureDailyPopup and firstTimePopup are the entry points, and both rely on Awake having found
 * the dino and read the day count.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class DailyPopup : MonoBehaviour 
{
    public Text moneyText;
    public GameObject moneyPopup;
    public GameObject costumePopup;
    public Image dinoCostume;
    public Text costumeDescription;
    private DinoController dino;
    /// <summary>
    /// Holds the costume entry that the lookup loop last examined. UseButtonPressed and
    /// ShareCostumeImage read it after configureDailyPopup has run.
    /// </summary>
    private CostumeModel model;


    public GameObject confeti;
    private bool costumeUnlocked;
    private int consecutiveDays;
    /// <summary>
    /// Coin amounts that a normal daily reward picks from at random.
    /// </summary>
    int[] prices = {10, 25, 30, 50, 100};

    public Text title;
    /// <summary>
    /// Set only by firstTimePopup, so that the back button knows to open the main menu's coin popup
    /// next.
    /// </summary>
    private bool isFirstTimePopup;
    private List<CostumeModel> costumeList;


    void Awake () 
    {
        // Both panels start hidden, and the configure methods turn on whichever one applies.
        moneyPopup.SetActive(false);
        costumePopup.SetActive(false);
        dino = GameObject.Find("Dino").GetComponent<DinoController>();
        // Read once here, so a later change to the stored count is not seen by this popup.
        consecutiveDays = PlayerPrefs.GetInt(ConstVars.kConsecutiveDays);

        Analytics.CustomEvent("dailyRewardDays " + consecutiveDays.ToString());

    }

    // Use this for initialization
    void Start () 
    {
    }

    public void firstTimePopup()
    {
        // The welcome bonus is a fixed 100 coins, credited at once.
        int coins = 100;
        title.text = LocalizationManager.instance.GetLocalizedValue("bonus_title");
        saveMoneyPrice(coins);
        moneyText.text = coins.ToString();
        moneyPopup.SetActive(true); 


        //Analytics
        Analytics.CustomEvent("dailyRewardCoins " + coins.ToString());
        isFirstTimePopup = true;
    }

    public void configureDailyPopup()
    {
        title.text = LocalizationManager.instance.GetLocalizedValue("daily_pop");
        bool showMoneyReward = true;
        // The costume list loads asynchronously, so all matching happens inside this callback.
        readCostumeFile((bool completion) =>
        {
            for (int i = 0; i != costumeList.Count; i++)
            {
                model = costumeList[i];
                // A costume is tied to an exact consecutive-day count. On any other day only the
                // coin reward is given.
                if (model.days == consecutiveDays)
                {
                    showMoneyReward = false;
                    string key = ConstVars.kAchievementKey + model.id;
                    // Any nonzero stored value counts as unlocked.
                    bool unlocked = PlayerPrefs.GetInt(key) == 0 ? false : true;

                    if (!unlocked)
                    {
                        //Show assigned costume
                        startConfeti();
                        costumeUnlocked = true;
                        costumePopup.SetActive(true);
                        SpriteFromTexture spriteTexture = new SpriteFromTexture();
                        dinoCostume.sprite = spriteTexture.SpriteFromTexture2D(Resources.Load(model.preview) as Texture2D);

                        costumeDescription.text = LocalizationManager.instance.GetLocalizedValue(model.name);

                        // Stores the costume id under the per-costume key, which is the value the
                        // unlocked check above reads on later days.
                        PlayerPrefs.SetInt(key, model.id);

                        //Analytics
                        Analytics.CustomEvent("dailyRewardCostume " + LocalizationManager.instance.GetLocalizedValue(model.name));
                    }
                    else
                    {
                        // A matching costume the player already owns is replaced by a coin reward.
                        showMoneyPopup();
                    }
                }

                // Stops at the first costume granted, which leaves model on that entry for the Use
                // and Share buttons.
                if (costumeUnlocked)
                    break;

            }

            if (showMoneyReward)
            {
                showMoneyPopup();
            }
        });

    }

    public void startConfeti()
    {
        // The prefab reference is replaced by the spawned instance, so StopConfeti acts on the
        // particles that are actually in the scene.
        confeti = Instantiate(confeti, new Vector3(1.5f, 5.6f, 0), Quaternion.identity);
        confeti.transform.Rotate(0, 0, 37);
    }

    private void StopConfeti()
    {
        var particles = confeti.GetComponentsInChildren<ParticleSystem>();

        foreach (var particleSystem in particles)
        {
            particleSystem.Stop();
            // Clear(true) also clears the child systems, removing particles already emitted
            // instead of letting them finish.
            particleSystem.Clear(true);
        }
    }

    private void saveMoneyPrice(int price)
    {
        // Example: 40 stored coins plus a 25 coin reward stores and displays 65.
        int ownedCoins = PlayerPrefs.GetInt(ConstVars.ownedCoinsKey);
        ownedCoins += price;
        GameObject coinNumber = GameObject.Find("CoinNumber");
        coinNumber.GetComponent<Text>().text = ownedCoins.ToString();
        PlayerPrefs.SetInt(ConstVars.ownedCoinsKey, ownedCoins);
        
    }
    private void showMoneyPopup()
    {
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to 4
        // and any of the five prices can be picked.
        int rand = UnityEngine.Random.Range(0, prices.Length);
        int price = prices[rand];
        saveMoneyPrice(price);
        moneyText.text = price.ToString();
        moneyPopup.SetActive(true);

        //Analytics
        Analytics.CustomEvent("dailyRewardCoins " + price.ToString());
    }

    // Update is called once per frame
    void Update () {
		
	}
    public void UseButtonPressed ()
    {
        StopConfeti();
        SoundManager.instance.PlayButtonSound();
        // Applies the costume chosen in configureDailyPopup before the popup destroys itself.
        dino.setCostumeFrames(model);
		Destroy(gameObject);
    }
    public void backButtonPressed()
    {
        StopConfeti();
        if (isFirstTimePopup)
        {
            MainMenu menu = GameObject.Find("MainMenu").GetComponent<MainMenu>();
            menu.showCoinPopup();
        }
        SoundManager.instance.PlayBackButtonSound();
		Destroy(gameObject);
    }

    public void ShareButtonPressed()
    {
        ShareCostumeImage();
    }

    private void ShareCostumeImage()
    {

        string description = LocalizationManager.instance.GetLocalizedValue(model.name);

                var nativeShare = new NativeShare();
                nativeShare.AddFile(getDataPath(model.preview + ".png"));
                nativeShare.Share();

    }

    private string getDataPath(string filePath)
    {
		string destination = string.Empty;
		// On Android the streaming-assets file is fetched with WWW, waited for in a loop, and
		// copied to persistentDataPath as CostumePreview.png so the share gets a path to a file on
		// disk. Other platforms pass the streaming-assets path as it is.
		if (Application.platform == RuntimePlatform.Android)
		{
			string toPath = System.IO.Path.Combine(Application.streamingAssetsPath, filePath);
			WWW www = new WWW(toPath);
			while (!www.isDone)
			{ }
			destination = Application.persistentDataPath + "/CostumePreview.png";
			File.WriteAllBytes(destination, www.bytes);
		}
		else
		{
			destination = System.IO.Path.Combine(Application.streamingAssetsPath, filePath);
		}

		return destination;
    }

	public void readCostumeFile(System.Action<bool> onCompletion)
	{
		// Starts the loader coroutine and reports true to the caller once costumeList has been
		// filled.
		StartCoroutine(GetJsonDataAndroid((bool success) =>
		{
			onCompletion.Invoke(true); 
		})); 
	}

	IEnumerator GetJsonDataAndroid(System.Action <bool> onCompletion)
	{
		string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "dailyCostumes.json");
		WWW www = new WWW(filePath);
		// Waits for the download to finish before parsing, and the parsed list replaces any
		// earlier one.
		yield return www;
		costumeList = JsonConvert.DeserializeObject<List<CostumeModel>>(www.text);
		onCompletion.Invoke(true);

	}

    void loadJsonFromFile(string pathAppend)
    {

        // Reads the same JSON synchronously from a folder under the data path. If the file is
        // absent, costumeList is left as it was.
        string filePath    = Path.Combine(Application.dataPath + pathAppend, "dailyCostumes.json");

        if (File.Exists(filePath))
        {
            string dataAsJson      = File.ReadAllText(filePath);
            costumeList            = JsonConvert.DeserializeObject<List<CostumeModel>>(dataAsJson);
            return;
        }
    }
}
