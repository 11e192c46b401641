/*
 * Unlocks costume rewards once per player by testing the round's score, level, cumulative combo
 * counts and the stored best score, and records each unlock as a PlayerPrefs flag. When a check
 * passes, setAchivementAtIndex finds the costume with that id in the list read from Costumes.json,
 * sends an analytics event and queues an Achievement built from it. Callers then drain the queue
 * one entry per showAchievementPopup call, and each call spawns a RewardPopup prefab. One
 * persistent instance is shared through the static instance field. The costume list arrives
 * asynchronously after Awake, so no check may unlock anything before it has loaded.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Newtonsoft.Json;
public class AchievementSingletonManager : MonoBehaviour
{
    //Singleton
    public static AchievementSingletonManager instance = null;

    /// <summary>
    /// Unlocked achievements wait here, oldest first, until a popup shows them;
    /// showAchievementPopup always takes index 0.
    /// </summary>
    public List<Achievement> unlockedAchivements;

    /// <summary>
    /// Stays null until the GetJsonDataAndroid coroutine finishes and sets it.
    /// </summary>
    private List<CostumeModel> costumeList;

    /// <summary>
    /// The level-gated checks compare against this value; CheckAchievement2, for example, passes
    /// only when it is 1.
    /// </summary>
    public int level;
    public RewardPopup reward;
    public Sprite dinoRex;

    /// <summary>
    /// Prefix of the per-achievement PlayerPrefs flags: achievement 7 uses the key
    /// "achievementKey7", which holds 1 once it is unlocked.
    /// </summary>
    public string kAchievementKey = "achievementKey";

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        else if (instance != this)
        {
            Destroy(gameObject);
        }

        unlockedAchivements = new List<Achievement>();
        readCostumeFile();

        // Keeps the queue and the costume list alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Runs every check. Each check is guarded by its own stored flag, so calling this repeatedly
    /// never queues the same achievement twice.
    /// </summary>
    public void checkAchievements()
    {
        CheckAchievement1();
        CheckAchievement2();
        CheckAchievement3();
        CheckAchievement4();
        CheckAchievement5();
        CheckAchievement6();
        CheckAchievement7();
        CheckAchievement8();
        CheckAchievement9();
        CheckAchievement10();
        CheckAchievement11();
        CheckAchievement12();
        CheckAchievement13();
        CheckAchievement14();
        CheckAchievement15();
        CheckAchievement16();
        CheckAchievement17();
        CheckAchievement18();
        CheckAchievement22();
        CheckAchievement24();
        CheckAchievement25();
        CheckAchievement26();
        CheckAchievement27();
        CheckAchievement28();

    }

    /// <summary>
    /// These checks depend on the current round's score, some of them also on level.
    /// </summary>
    public void checkScoreBasedAchievements()
    {
        CheckAchievement1();
        CheckAchievement2();
        CheckAchievement3();
        CheckAchievement4();
        CheckAchievement5();
        CheckAchievement7();
        CheckAchievement8();
        CheckAchievement15();
        
        CheckAchievement22();

        
        CheckAchievement24();
        
        CheckAchievement26();
        CheckAchievement27();
        CheckAchievement28();
    
    }

    /// <summary>
    /// These checks read the stored best score under "maxScoreKey" rather than the round's score.
    /// </summary>
    public void checkMaxScoreBasedAchievementes()
    {
        CheckAchievement6();
        CheckAchievement10();
        CheckAchievement12();
        CheckAchievement14();
        CheckAchievement16();
        CheckAchievement18();
    }

    /// <summary>
    /// These checks read the cumulative combo counters on GameManagerSingleton.
    /// </summary>
    public void checkComboBasedAchievements()
    {
        CheckAchievement9();
        CheckAchievement11();
        CheckAchievement13();
        CheckAchievement17();
        CheckAchievement25();
    }

    /// <summary>
    /// Shows at most one popup per call and returns whether it did; an empty queue returns false
    /// and shows nothing.
    /// </summary>
    public bool showRewardPopup()
    {
        bool returnValue = false;
        if (unlockedAchivements.Count > 0)
        {
            showAchievementPopup();
            returnValue = true;
        }
        return returnValue;
    }

    private Sprite GetSpriteFromCostume(CostumeModel costume)
    {
        // Resources.Load expects a path relative to a Resources folder, without a file extension.
        string path = costume.preview;

        SpriteFromTexture spriteTexture = new SpriteFromTexture();
        // If the asset is missing or is not a Texture2D, the cast yields null.
        return spriteTexture.SpriteFromTexture2D(Resources.Load(path) as Texture2D);
    }
 
    /// <summary>
    /// A level of 0 means nothing was unlocked, so no popup appears and the method returns false.
    /// </summary>
    public bool showLevelUnlockedPopup(int level)
    {
        if (level != 0)
        {
            RewardPopup popup = Instantiate(reward, new Vector3(0, 0, 0), Quaternion.identity);
            popup.setUnlockedLevel(level);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires a non-empty queue. For example, with three queued it shows the first, removes it
    /// and returns 2, so a caller can keep calling until it gets 0.
    /// </summary>
    public int showAchievementPopup()
    {
        Achievement temp = unlockedAchivements[0];
        RewardPopup popup = Instantiate(reward, new Vector3(0, 0, 0), Quaternion.identity);
        popup.SetRewardData(temp);
        unlockedAchivements.RemoveAt(0);
        return unlockedAchivements.Count;
    }

    public void CheckAchievement1()
    {
        // GetInt returns 0 for an absent key, so a new player counts every achievement as locked.
        if (PlayerPrefs.GetInt(kAchievementKey + "1") == 0)
        {
            // Worked example: on level 4 a score of 60 unlocks it, while the same score on level 3
            // does not.
            if (level == 4 && GameManagerSingleton.instance.score >= 50)
            {
                setAchivementAtIndex(1);
            }
        }
    }
    public void CheckAchievement2()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "2") == 0)
        {
            if (level == 1 && GameManagerSingleton.instance.score >= 70)
            {
                setAchivementAtIndex(2);
            }
        }
    }
    public void CheckAchievement3()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "3") == 0)
        {
            if (level == 4 && GameManagerSingleton.instance.score >= 100)
            {
                setAchivementAtIndex(3);
            }
        }
    }
    public void CheckAchievement4()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "4") == 0)
        {
            if (level == 2 && GameManagerSingleton.instance.score >= 75)
            {
                setAchivementAtIndex(4);
            }
        }
    }
    public void CheckAchievement5()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "5") == 0)
        {
            // No level condition applies here, so any level with a score of 200 or more qualifies.
            if (GameManagerSingleton.instance.score >= 200)
            {
                setAchivementAtIndex(5);
            }
        }
    }
    public void CheckAchievement6()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "6") == 0)
        {
            // Worked example: a stored best score of 1200 passes this check, but not
            // CheckAchievement10's 2000 threshold.
            if (PlayerPrefs.GetInt("maxScoreKey") >= 1000)
            {
                setAchivementAtIndex(6);
            }
        }
    }
    public void CheckAchievement7()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "7") == 0)
        {

            if (GameManagerSingleton.instance.score >= 300)
            {
                setAchivementAtIndex(7);
            }
        }
    }
    public void CheckAchievement8()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "8") == 0)
        {

            if (level == 1 && GameManagerSingleton.instance.score >= 150)
            {
                setAchivementAtIndex(8);
            }
        }
    }
    public void CheckAchievement9()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "9") == 0)
        {
            // totalCombo is compared as a running total, not a per-round value.
            if (GameManagerSingleton.instance.totalCombo >= 5)
            {
                setAchivementAtIndex(9);
            }
        }
    }
    public void CheckAchievement10()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "10") == 0)
        {

            if (PlayerPrefs.GetInt("maxScoreKey") >= 2000)
            {
                setAchivementAtIndex(10);
            }

        }
    }

    public void CheckAchievement11()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "11") == 0)
        {

            if (GameManagerSingleton.instance.totalThreeCombo >= 5)
            {
                setAchivementAtIndex(11);
            }
        }
    }
    public void CheckAchievement12()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "12") == 0)
        {

            if (PlayerPrefs.GetInt("maxScoreKey") >= 4000)
            {
                setAchivementAtIndex(12);

            }
        }
    }
    public void CheckAchievement13()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "13") == 0)
        {

            if (GameManagerSingleton.instance.totalFourCombo >= 5)
            {
                setAchivementAtIndex(13);
            }
        }
    }
    public void CheckAchievement14()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "14") == 0)
        {

            if (PlayerPrefs.GetInt("maxScoreKey") >= 10000)
            {
                setAchivementAtIndex(14);
            }
        }
    }
    public void CheckAchievement15()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "15") == 0)
        {
            if (level == 1 && GameManagerSingleton.instance.score >= 250)
            {
                setAchivementAtIndex(15);
            }
        }
    }
    public void CheckAchievement16()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "16") == 0)
        {

            if (PlayerPrefs.GetInt("maxScoreKey") >= 15000)
            {
                setAchivementAtIndex(16);
            }
        }
    }
    public void CheckAchievement17()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "17") == 0)
        {
            if (GameManagerSingleton.instance.totalThreeCombo >= 10)
            {
                setAchivementAtIndex(17);
            }
        }
    }
    public void CheckAchievement18()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "18") == 0)
        {
            if (PlayerPrefs.GetInt("maxScoreKey") >= 25000)
            {
                setAchivementAtIndex(18);
            }
        }
    }
    public void CheckAchievement22()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "22") == 0)
        {

            if (GameManagerSingleton.instance.score >= 400)
            {
                setAchivementAtIndex(22);
            }
        }
    }
    public void CheckAchievement24()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "24") == 0)
        {

            if (level == 2 && GameManagerSingleton.instance.score >= 150)
            {
                setAchivementAtIndex(24);
            }
        }
    }
    public void CheckAchievement25()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "25") == 0)
        {

            if (GameManagerSingleton.instance.totalFourCombo >= 10)
            {
                setAchivementAtIndex(25);
            }
        }
    }
    public void CheckAchievement26()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "26") == 0)
        {

            if (level == 3 && GameManagerSingleton.instance.score >= 200)
            {
                setAchivementAtIndex(26);
            }
        }
    }
    public void CheckAchievement27()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "27") == 0)
        {

            if (level == 2 && GameManagerSingleton.instance.score >= 350)
            {
                setAchivementAtIndex(27);
            }
        }
    }
    public void CheckAchievement28()
    {
        if (PlayerPrefs.GetInt(kAchievementKey + "28") == 0)
        {

            if (level == 3 && GameManagerSingleton.instance.score >= 300)
            {
                setAchivementAtIndex(28);
            }
        }
    }

    public void resetAchievementState()
    {
    }

    private void setAchivementAtIndex(int index)
    {
        CostumeModel costume = null;
        int i = 0;
        // Linear search by id. Until costumeList is loaded and holds an entry whose id equals index,
        // nothing is unlocked and a later check tries again.
        while (costume == null && costumeList != null && i < costumeList.Count)
        {
            if (costumeList[i].id == index)
            {
                costume = costumeList[i];
            }
            i++;
        }
        if (costume == null)
        {
            return;
        }
        // The flag is written before the popup is queued, so later checks skip this index even while
        // its popup is still waiting.
        PlayerPrefs.SetInt (kAchievementKey + index, 1);

        // The event name is the fixed text followed by the costume's description.
        Analytics.CustomEvent("achievementUnlocked " + costume.description);
        Achievement temp = getAchivementFromCostume(costume);
        unlockedAchivements.Add(temp);
    }

    public Achievement getAchivementFromCostume(CostumeModel costume)
    {
        // Pairs the costume's name and description with its preview sprite and keeps the costume
        // itself for the popup.
        Achievement returnModel = new Achievement(costume.name,GetSpriteFromCostume(costume) , costume.description, costume);
        return returnModel;
    }

    public void readCostumeFile()
    {
        // Costumes.json must ship in StreamingAssets.
        string path = Path.Combine(Application.streamingAssetsPath, "Costumes.json");
        StartCoroutine(GetJsonDataAndroid(path));
        
    }

    IEnumerator GetJsonDataAndroid(string jsonUrl)
    {
        // WWW is used because on Android StreamingAssets sit inside the compressed package, where
        // File APIs cannot read them.
        var www = new WWW(jsonUrl);
        yield return www;
        // Newtonsoft throws on malformed JSON, which leaves costumeList null.
        costumeList = JsonConvert.DeserializeObject<List<CostumeModel>>(www.text);
        www.Dispose();
    }

    private void loadJsonFromFile(string pathAppend)
    {
        // Reads from the project data folder plus pathAppend. If the file is absent, costumeList
        // is left as it was.
        string path = Path.Combine(Application.dataPath + pathAppend, "Costumes.json");
        if (File.Exists(path))
        {
            string dataAsJson = File.ReadAllText(path);
            costumeList = JsonConvert.DeserializeObject<List<CostumeModel>>(dataAsJson);
        }
    }
}
