/*
 * Drives a reward popup that shows either an unlocked costume or an unlocked level. Awake hides
 * both panels, then SetRewardData or setUnlockedLevel shows one and stores what the buttons act
 * on. Each button path calls showNextReward, which asks AchievementSingletonManager for the next
 * popup while unlocked achievements remain. The costume can be applied to the object named Dino or
 * shared as its preview image, and a level can be chosen for play and saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardPopup : MonoBehaviour
{

    public GameObject costumePopup;
    public GameObject levelPopup;
    public Text costumeDescription;
    public Text costumeTitle;
    public Text title;
    public Text levelButtonText;

    public Image dinoCostume;
    public Animator anim;
    public CostumeModel costume;

    public Sprite basicButton;
    public Sprite proButton;
    public Sprite masterButton;

    public Button levelButton;
    int unlockedLevel;
    bool isLevelUnlocked;

    /// <summary>
    /// Both panels start hidden so that the setter called afterwards shows only its own panel.
    /// </summary>
    private void Awake()
    {
        costumePopup.SetActive(false);
        levelPopup.SetActive(false);
    }

    /// <summary>
    /// Start runs after Awake and before the first frame, so a setter called in between decides
    /// through isLevelUnlocked which title key is used.
    /// </summary>
    void Start()
    {
        Camera ParticleCamera = GameObject.Find("ParticleCamera").GetComponent<Camera>();
        GetComponent<Canvas>().worldCamera = ParticleCamera;
        SoundManager.instance.PlayUnlock();
        if (isLevelUnlocked) {
            title.text = LocalizationManager.instance.GetLocalizedValue("reward_level");
        }
        else {
            title.text = LocalizationManager.instance.GetLocalizedValue("reward_subtitle");
        }
    }

    void Update()
    {

    }

    public void SetRewardData(Achievement ach)
    {
        costumePopup.SetActive(true);
        costumeDescription.text = LocalizationManager.instance.GetLocalizedValue(ach.condition);
        costumeTitle.text = LocalizationManager.instance.GetLocalizedValue(ach.title);
        dinoCostume.sprite = ach.dinoAsset;
        this.costume = ach.costume;
    }

    public void setUnlockedLevel(int level)
    {
        levelPopup.SetActive(true);
        isLevelUnlocked = true;
        levelButton.enabled = true;
        levelButton.interactable = true;
        unlockedLevel = level;
        // Level 1 gets the basic style and 2 the pro style; any other value, including 0 or a
        // negative, gets the master style.
        if (level == 1)
        {
            levelButton.GetComponent<Image>().sprite = basicButton;
            levelButtonText.text = LocalizationManager.instance.GetLocalizedValue("basic_level");
            levelButtonText.color = new Color32(51, 89, 10, 255);
        }
        else if (level == 2)
        {
            levelButton.GetComponent<Image>().sprite = proButton;
            levelButtonText.text = LocalizationManager.instance.GetLocalizedValue("pro_level");
            levelButtonText.color = new Color32(117, 46, 27, 255);
        }
        else
        {
            levelButton.GetComponent<Image>().sprite = masterButton;
            levelButtonText.text = LocalizationManager.instance.GetLocalizedValue("master_level");
            levelButtonText.color =  new Color32(255, 215, 215, 255);
        }
    }

    public void useButtonPressed()
    {
        // Needs an object named Dino with a DinoController; costume is whatever the last
        // SetRewardData call stored.
        GameObject.Find("Dino").GetComponent<DinoController>().setCostumeFrames(costume);
        showNextReward();
        // The next popup is requested first, then this popup replays its RewardPopIn animation.
        anim.Play("RewardPopIn");
    }

    public void backButtonPressed()
    {
        showNextReward();
        anim.Play("RewardPopIn");
    }

    public void removePopup()
    {
        Destroy(gameObject);
    }

    public void showNextReward()
    {
        if (AchievementSingletonManager.instance.unlockedAchivements.Count > 0) {
            AchievementSingletonManager.instance.showAchievementPopup();
        }
    }

    public void levelButtonPressed()
    {
        // Applies the level to the game, updates the game-over menu's level button only when an
        // object named GameOver exists, and saves it as levelPlayed.
        GameManagerSingleton.instance.level = unlockedLevel;
        GameObject gameOver = GameObject.Find("GameOver");
        GameOverMenu gameOverMenu = gameOver ? gameOver.GetComponent<GameOverMenu>() : null;
        if (gameOverMenu != null) {
            gameOverMenu.setLevelButtonImage(unlockedLevel);
        }
        PlayerPrefs.SetInt("levelPlayed", unlockedLevel);
        // The next reward is requested before this popup is destroyed; Destroy takes effect at the
        // end of the frame.
        showNextReward();
        removePopup();
    }

    public void shareButtonPressed()
    {
        ShareCostumeImage();
    }

    void ShareCostumeImage()
    {     
        var text = LocalizationManager.instance.GetLocalizedValue(costume.name);
        NativeShare share = new NativeShare();
        // The shared file is the costume's preview name plus .png, resolved per platform by
        // getDataPath.
        share.AddFile(getDataPath(costume.preview + ".png"), null);
        share.Share();
    }

    string getDataPath(string filePath)
    {
        string dataPath = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            // Android can't access dino images through 'System.IO.File',
            // so use 'WWW', save a local file and access that one.
            string dataFilePath = System.IO.Path.Combine(Application.streamingAssetsPath, filePath);
            WWW reader = new WWW(dataFilePath);
            // Waits until the whole file has been read, so reader.bytes is complete before it is
            // written out.
            while ( ! reader.isDone ) {}
            // For a preview named x, streamingAssets/x.png is copied to this one fixed file, and
            // each share overwrites the previous copy.
            string previewPath = Application.persistentDataPath + "/CostumePreview.png";
            System.IO.File.WriteAllBytes(previewPath, reader.bytes);
            reader.Dispose();
            dataPath = previewPath;
        }
        else
        {
            dataPath = System.IO.Path.Combine(Application.streamingAssetsPath, filePath);
        }
        return dataPath;
    }
}
