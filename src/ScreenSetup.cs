/*
 * Runs the game's main scene. On load it fits the background sprite to the camera, makes sure the
 * game and achievement singletons exist, restores the saved level from PlayerPrefs and picks which
 * first-run popups, ads and banner to show. Menu buttons toggle menu prefabs found by tag, and the
 * play button builds the trash cans for the chosen level, falling back to an easier layout when a
 * level is locked. Swipes move every can, the tutorial advances through
 * setTrashCansShadowForTutorial, and game over saves the per-level best before comparing against
 * it. Most shared state lives in GameManagerSingleton and PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using System.Runtime.CompilerServices;
using System;

public class ScreenSetup : MonoBehaviour
{
    public GameObject gameManager, achievementManager, swipeHand, handTap, giftScreen, shadowOverlay;
    public Canvas otherGamesMenu, optionsMenu, storeMenu, mainMenu, pauseMenu, HUD;
    public Button playButton, levelButton;
    public GameObject switchCans;
    public HandTutoScript handTuto;
    public DinoController dino;
    public MainMenuHandController handController;
    public Text coinText, scoreText, tutoText;
    public GameObject difficultySelection;
    public DailyReward dailyReward;
    public DailyPopup dailyPopup;
    public RatePopup ratePopup;
    public TrashCan trashCan1, trashCan2, trashCan3, trashCan4;
    public List<TrashCan> trashcanList;
    public bool isGamePlay, isPaused;
    public GameObject pauseButton;

    /// <summary>
    /// Seconds the tutorial's final "ready" text stays up once step 5 starts the countdown that
    /// Update runs.
    /// </summary>
    private float textTime = 4.0f;
    private Canvas gameOver;
    /// <summary>
    /// World y coordinate shared by every trash can created in the StartGame methods.
    /// </summary>
    private const float yPos = -4.7f;
    private const float yPosBehind = -4.4f;
    /// <summary>
    /// Set only by tutorial step 5 and cleared by Update when textTime runs out.
    /// </summary>
    private bool isTextCountdown;
    public Font tutoTextFont;
    /// <summary>
    /// Holds the previous best for the level just played; saveScore sets it and CheckMaxScore reads
    /// it, so saveScore must run first.
    /// </summary>
    private int totalScore;
    public UnityAdManager adManager;

    IEnumerator spawnGarbageCoroutine;

    /// <summary>
    /// Stretches this object's sprite to fill the orthographic camera view. For example, an
    /// orthographic size of 5 gives a world height of 10, and a 1080x1920 screen gives a width of
    /// 10 / 1920 * 1080 = 5.625. A 2.5 x 5 sprite then gets a scale of (2.25, 2, 1). Objects
    /// without a SpriteRenderer are left as they are.
    /// </summary>
    void setBackgroundSize()
    {
        SpriteRenderer sp = GetComponent<SpriteRenderer>();

        if (sp == null) return;

        // reset local scale so we can compute absolute scale.
        transform.localScale = new Vector3(1, 1, 1);

        float width = sp.sprite.bounds.size.x;
        float height = sp.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        float worldScreenWidth = ((worldScreenHeight / Screen.height) * Screen.width);

        transform.localScale = new Vector3(worldScreenWidth / width, worldScreenHeight / height, 1);
    }

    void Awake()
    {
        setBackgroundSize();
        checkDaily();

        // Start reads GameManagerSingleton.instance directly, so the manager prefab is created
        // here in Awake when no instance exists yet.
        if (GameManagerSingleton.instance == null)
            Instantiate(gameManager);

        if (AchievementSingletonManager.instance == null)
            Instantiate(achievementManager);

        shadowOverlay.SetActive(false);
        gameOver = GameObject.Find("GameOver").GetComponent<Canvas>();
        gameOver.enabled = false;

        HUD = HUD.GetComponent<Canvas>();
        HUD.enabled = false;

        trySocialLogin();
    }

    void Start()
    {
        checkAdVideo();
        // PlayerPrefs.GetInt returns 0 for a missing key, so the banner shows unless IAPAds has
        // been stored as nonzero.
        int value = PlayerPrefs.GetInt("IAPAds");

        if(value == 0)
            GameObject.Find("Banner").GetComponent<BannerViewController>().StartBanner();

        isGamePlay = false;

        GameManagerSingleton.instance.garbageItemsHolder.Clear();
        GameManagerSingleton.instance.level = PlayerPrefs.GetInt("levelPlayed");
        int level = GameManagerSingleton.instance.level;

        // A first launch has no stored levelPlayed and reads 0, so the level becomes 1 and is
        // saved back.
        if (level == 0 || level < 0)
        {
            int _level = 1;
            GameManagerSingleton.instance.level = _level;
            PlayerPrefs.SetInt("levelPlayed", _level);
        }

        GameManagerSingleton.instance.gameOver = false;
        mainMenu = mainMenu.GetComponent<Canvas>();
        playButton = playButton.GetComponent<Button>();
        
        Image bestScore = GameObject.Find("BestScore").GetComponent<Image>();
        bestScore.enabled = false;

        switchCans.SetActive(false);
        tutoText.enabled = false;

        dino.PlayDinoWalk();
        dino.MoveDinoLeft();

        setCoinText();
        SoundManager.instance.PlayGameplayMusic();
        // firstPopups returns true only when it has just opened the first bonus popup, and the
        // coin popup is skipped in that case so two popups don't open together.
        bool hasFirstDailyReward = firstPopups();
        rateAppPopup();

        if(!hasFirstDailyReward)
            mainMenu.GetComponent<MainMenu>().showCoinPopup();

    }

    void Update()
    {
        // The countdown runs on Time.deltaTime, so it stops while Time.timeScale is 0 during
        // pause. When it expires it hides the overlay and text and lets the dino start throwing.
        if (isTextCountdown)
        {
            textTime -= Time.deltaTime;
            if (textTime < 0)
            {
                shadowOverlay.SetActive(false);
                isTextCountdown = false;
                tutoText.enabled = false;
                dino.canThrowGarbage = true;
                dino.setStartTime();
            }
        }
    }

    /// <summary>
    /// Reads the play counter from PlayerPrefs. At exactly 6 plays it calls
    /// RegisterForNotifications. At exactly 3 plays it opens the first-time bonus popup, once only,
    /// because the firstBonusPopup flag is set before the popup is made. Every other count returns
    /// false.
    /// </summary>
    public bool firstPopups()
    {
        int nrOfPlays = PlayerPrefs.GetInt("NumberOfPlays");
        bool alreadyBonusPopup = PlayerPrefs.GetInt("firstBonusPopup") == 0 ? false : true;

        if (nrOfPlays == 6)
            RegisterForNotifications();
        else if (nrOfPlays == 3 && !alreadyBonusPopup)
        {
            PlayerPrefs.SetInt("firstBonusPopup", 1);
            DailyPopup _dailyPopup = Instantiate(dailyPopup, new Vector3(0, 0, 0), Quaternion.identity);
            _dailyPopup.firstTimePopup();
            mainMenu.GetComponent<MainMenu>().showFreeTagForFirstPopup();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the rate popup once, only after level 2 is unlocked. The dismiss flag is written
    /// before the popup is created, so it is never offered again, even if the player closes it
    /// without rating.
    /// </summary>
    public void rateAppPopup()
    {
        bool isUnlocked = PlayerPrefs.GetInt("level2Unlocked") == 0 ? false : true;

        if (isUnlocked)
        {
            bool isRatePopUp = PlayerPrefs.GetInt("RatePopupDismiss") == 0 ? false : true;

            if (!isRatePopUp)
            {
                PlayerPrefs.SetInt("RatePopupDismiss", 1);
                RatePopup _ratePopup = Instantiate(ratePopup, new Vector3(0, 0, 0), Quaternion.identity);
            }
        }
    }

    /// <summary>
    /// Only the exact value 5 triggers the ad. The counter is then reset to 0, and any other value
    /// leaves it unchanged.
    /// </summary>
    private void checkAdVideo()
    {
        int nrOfPlays = PlayerPrefs.GetInt("NumberOfPlaysAds");

        if(nrOfPlays == 5)
        {
            PlayerPrefs.SetInt("NumberOfPlaysAds", 0);
            adManager.ShowAd(string.Empty, true);
        }
    }

    private void checkDaily()
    {

        dailyReward.checkDailyReward((hasDailyReward) =>
        {

        });

    }

    /// <summary>
    /// Sets the level 1 speeds and creates four cans from the prefab fields, then replaces those
    /// fields with the scene clones. Later calls such as moveTrashCan and changeTrashCanColor
    /// therefore act on the live instances.
    /// </summary>
    void StartGameThreeColumns()
    {
        GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel1Speed;
        GameManagerSingleton.instance.repeatTime = ConstVars.kLevel1SpawnSpeed;
        GameManagerSingleton.instance.arcSpeed = ConstVars.kArcSpeed1;
        GameManagerSingleton.instance.garbageTime = ConstVars.kGarabageTime1;
        GameManagerSingleton.instance.level = 1;

        trashcanList = new List<TrashCan>();
        // Column numbers are written on the prefab references before Instantiate, so each clone
        // carries its column. Can 4 gets its column after cloning instead.
        trashCan1.columnNumber = ConstVars.klvl2Position1;
        trashCan2.columnNumber = ConstVars.klvl2Position2;
        trashCan3.columnNumber = ConstVars.klvl2Position3;

        trashCan1 = Instantiate(trashCan1, new Vector3(ConstVars.klvl2Position1, yPos, 0), Quaternion.identity);
        trashCan1.setTrashCanSpriteOpen();

        trashCan2 = Instantiate(trashCan2, new Vector3(ConstVars.klvl2Position2, yPos, 0), Quaternion.identity);
        trashCan2.setTrashCanSpriteOpen();

        trashCan3 = Instantiate(trashCan3, new Vector3(ConstVars.klvl2Position3, yPos, 0), Quaternion.identity);
        // The fourth can is cloned from the can 3 instance created just above, not from the
        // trashCan4 prefab, so it copies that instance's state.
        trashCan4 = Instantiate(trashCan3, new Vector3(ConstVars.klvl2Position4, yPos, 0), Quaternion.identity);

        // Cans 3 and 4 are darkened to 40% grey and drawn on the "Behind" layer, while cans 1 and
        // 2 stay in front with open sprites.
        trashCan3.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
        trashCan3.GetComponent<Renderer>().sortingLayerName = "Behind";
        trashCan4.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
        trashCan4.GetComponent<Renderer>().sortingLayerName = "Behind";
        trashCan4.columnNumber = ConstVars.klvl2Position4;
        // The trailing links form one cycle, 2 -> 1 -> 3 -> 4 -> 2. Each header link points the
        // opposite way: for example, can 1 trails to 3 and can 3 heads to 1. Changing one side
        // without the other breaks that inverse pairing.
        trashCan1.trailingDumpster = trashCan3;
        trashCan2.trailingDumpster = trashCan1;
        trashCan3.trailingDumpster = trashCan4;
        trashCan4.trailingDumpster = trashCan2;

        trashCan1.headerDumpster = trashCan2;
        trashCan2.headerDumpster = trashCan4;
        trashCan3.headerDumpster = trashCan1;
        trashCan4.headerDumpster = trashCan3;
    }

    /// <summary>
    /// Builds the same four-can layout as StartGameThreeColumns with level 2 speeds. It sets no
    /// trailing or header links, so those fields keep whatever the prefabs hold.
    /// </summary>
    void StartGameFourColumns()
    {
        GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel2Speed;
        GameManagerSingleton.instance.repeatTime = ConstVars.kLevel2SpawnSpeed;
        GameManagerSingleton.instance.arcSpeed = ConstVars.kArcSpeed2;
        GameManagerSingleton.instance.garbageTime = ConstVars.kGarabageTime2;
        GameManagerSingleton.instance.level = 2;

        trashCan1.columnNumber = ConstVars.klvl2Position1;
        trashCan2.columnNumber = ConstVars.klvl2Position2;
        trashCan3.columnNumber = ConstVars.klvl2Position3;
        trashCan4.columnNumber = ConstVars.klvl2Position4;

        trashCan1 = Instantiate(trashCan1, new Vector3(ConstVars.klvl2Position1, yPos, 0), Quaternion.identity);
        trashCan1.setTrashCanSpriteOpen();

        trashCan2 = Instantiate(trashCan2, new Vector3(ConstVars.klvl2Position2, yPos, 0), Quaternion.identity);
        trashCan2.setTrashCanSpriteOpen();

        trashCan3 = Instantiate(trashCan3, new Vector3(ConstVars.klvl2Position3, yPos, 0), Quaternion.identity);
        trashCan4 = Instantiate(trashCan4, new Vector3(ConstVars.klvl2Position4, yPos, 0), Quaternion.identity);
        trashCan3.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
        trashCan4.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
        trashCan3.GetComponent<Renderer>().sortingLayerName = "Behind";
        trashCan4.GetComponent<Renderer>().sortingLayerName = "Behind";
    }

    /// <summary>
    /// Level 3 setup. Unlike the other two layouts it assigns no columnNumber, so each clone keeps
    /// the column value already on its prefab field.
    /// </summary>
    void StartGameFourColumnsSpecial()
    {
        GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel3Speed;
        GameManagerSingleton.instance.repeatTime = ConstVars.kLevel3SpawnSpeed;
        GameManagerSingleton.instance.arcSpeed = ConstVars.kArcSpeed3;
        GameManagerSingleton.instance.garbageTime = ConstVars.kGarabageTime3;
        GameManagerSingleton.instance.level = 3;

        trashCan1 = Instantiate(trashCan1, new Vector3(ConstVars.klvl2Position1, yPos, 0), Quaternion.identity);
        trashCan1.setTrashCanSpriteOpen();

        trashCan2 = Instantiate(trashCan2, new Vector3(ConstVars.klvl2Position2, yPos, 0), Quaternion.identity);
        trashCan2.setTrashCanSpriteOpen();

        trashCan3 = Instantiate(trashCan3, new Vector3(ConstVars.klvl2Position3, yPos, 0), Quaternion.identity);
        trashCan4 = Instantiate(trashCan4, new Vector3(ConstVars.klvl2Position4, yPos, 0), Quaternion.identity);
        trashCan3.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
        trashCan4.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
        trashCan3.GetComponent<Renderer>().sortingLayerName = "Behind";
        trashCan4.GetComponent<Renderer>().sortingLayerName = "Behind";
    }


    public void playButtonPressed()
    {
        Analytics.CustomEvent("mainMenuPlayButtonPressed");
        SoundManager.instance.PlayButtonSound();
        dino.GameStarAnimation();
        // The GameOver canvas and its scaler are turned off before a new round, since
        // runGameOverAfterReward re-enables the canvas at each game over.
        GameObject go = GameObject.Find("GameOver");
        go.GetComponent<Canvas>().enabled = false;
        go.GetComponent<CanvasScaler>().enabled = false;
        startGame();
    }

    /// <summary>
    /// Switches the UI from menu to gameplay, then builds cans for the stored level. A selected
    /// level can drop to an easier one: level 3 falls to level 2 when locked, and level 2 falls to
    /// level 1. The level actually used is then copied to the dino and the achievement manager. A
    /// level outside 1-4 creates no cans.
    /// </summary>
    private void startGame()
    {
        GameManagerSingleton.instance.isGameplay = true;
        dino.canOpenCostumes = false;
        mainMenu.enabled = false;
        HUD.enabled = true;
        isGamePlay = true;
        handTap.SetActive(false);
        swipeHand.SetActive(false);
        switchCans.SetActive(true);

        GameObject.Find("skyBackground").GetComponent<SkyController>().startScrollingBackground();
        GameObject.Find("RushmoreFaces").GetComponent<RushmoreFaces>().IsChangeEnabled = true;

        switch (GameManagerSingleton.instance.level)
        {
            case 1: // Normal
                Analytics.CustomEvent("gameplayBasic");
                StartGameThreeColumns();
                break;

            case 2: // Pro
                startLevel2Game();
                break;

            case 3: // Master
                // When level 3 is locked, startLevel2Game decides between Pro and Basic, so both
                // the analytics event and the final level follow that fallback.
                if (GameOverMenu.getLeveUnlocked("level3Unlocked") == 1)
                {
                    Analytics.CustomEvent("gameplayMaster");
                    StartGameFourColumnsSpecial();
                }
                else
                    startLevel2Game();

                break;

            // Easy raises BoxCollider to y = 0.4 and reuses the three-column layout. That call
            // sets level 1 values, so speed, arc speed, garbage time and the level number are
            // overwritten back to Easy afterwards. repeatTime keeps the level 1 spawn speed.
            case 4: //Easy
                Analytics.CustomEvent("gameplayEasy");
                GameObject boxCollider = GameObject.Find("BoxCollider");
                Vector3 boxColliderPosition = boxCollider.transform.position;
                boxColliderPosition.y = 0.4f;
                boxCollider.transform.position = boxColliderPosition;
                StartGameThreeColumns();
                GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel4Speed;
                GameManagerSingleton.instance.arcSpeed = ConstVars.kArcSpeed4;
                GameManagerSingleton.instance.garbageTime = ConstVars.kGarabageTime4;
                GameManagerSingleton.instance.level = 4;
                break;

        }
        dino.level = GameManagerSingleton.instance.level;
        AchievementSingletonManager.instance.level = GameManagerSingleton.instance.level;
    }

    private void startLevel2Game()
    {
        if (GameOverMenu.getLeveUnlocked("level2Unlocked") == 1)
        {
            Analytics.CustomEvent("gameplayPro");
            StartGameFourColumns();
        }
        else
        {
            Analytics.CustomEvent("gameplayBasic");
            StartGameThreeColumns();
        }
    }

    /// <summary>
    /// Cycles the stored level 1 -&gt; 2 -&gt; 3 -&gt; 1. Any value above 3 wraps to 1, so from
    /// Easy (4) it also goes to 1, and this button never selects Easy. The choice is saved to
    /// levelPlayed, so Start restores it next launch.
    /// </summary>
    public void levelButtonPressed()
    {

        GameManagerSingleton.instance.level = GameManagerSingleton.instance.level + 1;

        if (GameManagerSingleton.instance.level > 3)
            GameManagerSingleton.instance.level = 1;

        int level = GameManagerSingleton.instance.level;
        PlayerPrefs.SetInt("levelPlayed", level);

        levelButton.GetComponentInChildren<Text>().text = "Level " + level;
    }

    /// <summary>
    /// Acts as a toggle: a second press closes the open other-games menu. Otherwise it closes the
    /// options and store menus first, so only one of the three is open.
    /// </summary>
    public void moreButtonPressed()
    {
        if (GameObject.FindGameObjectWithTag("OtherGamesMenu"))
            Destroy(GameObject.FindGameObjectWithTag("OtherGamesMenu"));
        else
        {
            SoundManager.instance.PlayButtonSound();
            DestroyGameObjectWithTag("OptionsMenu");
            DestroyGameObjectWithTag("storeMenu");
            Instantiate(otherGamesMenu, new Vector3(0, 0, 0), Quaternion.identity);
        }
    }

    /// <summary>
    /// Unlike the toggles, this always creates a new gift screen and closes only the options and
    /// store menus.
    /// </summary>
    public void giftButtonPressed()
    {
        Analytics.CustomEvent("mainMenuGiftButtonPressed");
        SoundManager.instance.PlayButtonSound();
        DestroyGameObjectWithTag("OptionsMenu");
        DestroyGameObjectWithTag("storeMenu");
        GameObject giftScreenCanvas = Instantiate(giftScreen, new Vector3(0, 0, 0), Quaternion.identity);
    }

    public void optionsButtonPressed()
    {
        Analytics.CustomEvent("mainMenuSettingsButtonPressed");
        if (GameObject.FindGameObjectWithTag("OptionsMenu"))
            Destroy(GameObject.FindGameObjectWithTag("OptionsMenu"));
        else
        {
            SoundManager.instance.PlayButtonSound();
            DestroyGameObjectWithTag("OtherGamesMenu");
            DestroyGameObjectWithTag("storeMenu");
            // Costume opening is turned off while the options menu is opened.
            dino.canOpenCostumes = false;
            Instantiate(optionsMenu, new Vector3(0, 0, 0), Quaternion.identity);
        }
    }

    public void storeButtonPressed()
    {
        Analytics.CustomEvent("mainMenuOutfitButtonPressed");
        if (GameObject.FindGameObjectWithTag("storeMenu"))
            Destroy(GameObject.FindGameObjectWithTag("storeMenu"));
        else
        {
            SoundManager.instance.PlayButtonSound();
            DestroyGameObjectWithTag("OtherGamesMenu");
            DestroyGameObjectWithTag("OptionsMenu");
            Instantiate(storeMenu, new Vector3(0, 0, 0), Quaternion.identity);
        }
    }

    /// <summary>
    /// FindGameObjectWithTag returns a single object, so only one tagged object is destroyed per
    /// call. The call does nothing when none exists.
    /// </summary>
    private void DestroyGameObjectWithTag(string tag)
    {
        if (GameObject.FindGameObjectWithTag(tag))
            Destroy(GameObject.FindGameObjectWithTag(tag));
    }

    /// <summary>
    /// All four can fields must point to scene instances, which every StartGame layout provides.
    /// During the tutorial, a press counts only at tutorial state 2, and only once, because
    /// tutoButtonPressed is set before acting. That press also draws the shadow path of the first
    /// swipe item and moves the tutorial to step 4 shading.
    /// </summary>
    public void switchCansButtonPressed(int switchDirection)
    {
        if (GameManagerSingleton.instance.isTuto)
        {
            if (GameManagerSingleton.instance.tutoState == 2 && !GameManagerSingleton.instance.tutoButtonPressed)
            {
                GameManagerSingleton.instance.tutoButtonPressed = true;
                GarbageItem garbageItem = GameManagerSingleton.instance.swipeGarbageItems[0];
                garbageItem.canCreateShadow = true;
                garbageItem.createShadowPath();
                handTuto.SwipeAnimationLeft();
                trashCan1.moveTrashCan(switchDirection);
                trashCan2.moveTrashCan(switchDirection);
                trashCan3.moveTrashCan(switchDirection);
                trashCan4.moveTrashCan(switchDirection);
                setTrashCansShadowForTutorial(4);
            }
        }
        else
        {
            trashCan1.moveTrashCan(switchDirection);
            trashCan2.moveTrashCan(switchDirection);
            trashCan3.moveTrashCan(switchDirection);
            trashCan4.moveTrashCan(switchDirection);
        }

    }

    /// <summary>
    /// Finds the first field, checked in order 1 to 4, whose can sits in column klvl2Position3, and
    /// replaces it with the given can in that column. If no field matches, nothing changes.
    /// </summary>
    public void changeTrashCanColor(TrashCan can)
    {
        if (trashCan1.columnNumber == ConstVars.klvl2Position3)
        {
            trashCan1 = can;
            trashCan1.columnNumber = ConstVars.klvl2Position3;
        }
        else if (trashCan2.columnNumber == ConstVars.klvl2Position3)
        {
            trashCan2 = can;
            trashCan2.columnNumber = ConstVars.klvl2Position3;
        }
        else if (trashCan3.columnNumber == ConstVars.klvl2Position3)
        {
            trashCan3 = can;
            trashCan3.columnNumber = ConstVars.klvl2Position3;
        }
        else if (trashCan4.columnNumber == ConstVars.klvl2Position3)
        {
            trashCan4 = can;
            trashCan4.columnNumber = ConstVars.klvl2Position3;
        }
    }

    /// <summary>
    /// Pauses only during active play that is not already paused or over. isPaused is not cleared
    /// here, so repeated calls open a single pause menu. Setting Time.timeScale to 0 also freezes
    /// the tutorial countdown in Update.
    /// </summary>
    public void pauseGamePlay()
    {
        if (isGamePlay && !isPaused && !GameManagerSingleton.instance.gameOver)
        {
            isPaused = true;
            Time.timeScale = 0;
            Instantiate(pauseMenu, new Vector3(0, 0, 0), Quaternion.identity);
        }
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background. Returning to the foreground
    /// re-runs the daily reward check.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            pauseGamePlay();
        }
        else
        {
            checkDaily();
            trySocialLogin();
        }
    }

    private void trySocialLogin()
    {
    }

    /// <summary>
    /// saveScore must run before anything else here: it records the previous best for the level in
    /// totalScore before the new score can overwrite it, and runGameOverAfterReward compares
    /// against that value at the end.
    /// </summary>
    public void TriggerGameOver()
    {
        int level = GameManagerSingleton.instance.level;
        int score = GameManagerSingleton.instance.score;
        saveScore(level, score);

        GameManagerSingleton.instance.gameOver = true;
        GameManagerSingleton.instance.RemoveGarbageFromList();
        GameManagerSingleton.instance.swipeGarbageItems.Clear();
        HUD.GetComponent<HudController>().pause.SetActive(false);
        dino.canThrowGarbage = false;
        AchievementSingletonManager.instance.checkScoreBasedAchievements();

        if (level != 4) // We don't save scores for Easy-level gameplay.
        {
            mainMenu.GetComponent<MainMenu>().SaveLeaderboardScore(level, score);
        }
        runGameOverAfterReward();
    }

    /// <summary>
    /// Best scores are kept per level under keys such as "maxScoreKey2". Only a strictly higher
    /// score replaces the stored best.
    /// </summary>
    private void saveScore(int level, int score)
    {
        // save the best score.
        string scoreKey = "maxScoreKey" + level.ToString();
        int maxScore = PlayerPrefs.GetInt(scoreKey);

        totalScore = maxScore; //maxScore will be overwritten

        if (score > maxScore)
            PlayerPrefs.SetInt(scoreKey, score);

        AchievementSingletonManager.instance.checkMaxScoreBasedAchievementes();
    }

    /// <summary>
    /// Shows the GameOver canvas. The retry countdown runs only when ads are not removed, the score
    /// beats ConstVars.minimumRetryScore and the retry is still the first. Otherwise the full
    /// game-over sequence plays. It then plays the dino's game-over state and music, adds to the
    /// running total and marks a new best.
    /// </summary>
    public void runGameOverAfterReward()
    {
        GameOverMenu gameOverMenu = GameObject.Find("GameOver").GetComponent<GameOverMenu>();
        Canvas canvas = gameOverMenu.GetComponent<Canvas>();
        canvas.enabled = true;
        gameOverMenu.gameOverCanvasScaler();
        int isIapAdsActivated = PlayerPrefs.GetInt("IAPAds");

        if (isIapAdsActivated == 0 && GameManagerSingleton.instance.score > ConstVars.minimumRetryScore && gameOverMenu.FirstRetry)
            gameOverMenu.runCountdown();
        else
        {
            gameOverMenu.setLevelButtonImage();
            gameOverMenu.AnimateGameOverText();
            gameOverMenu.gameOverVibration();
            gameOverMenu.createGarbageRain();
        }

        DinoController dinoController = GameObject.Find("Dino").GetComponent<DinoController>();
        dinoController.PlayGameOverDino();
        dinoController.isGameOver = true;

        SoundManager.instance.PlayGameOverMusic();

        saveTotalScore();
        
        // CheckMaxScore uses totalScore, so it relies on saveScore having run earlier in the same
        // game over.
        if (CheckMaxScore())
        {
            gameOverMenu.ShowNewTag();
            gameOverMenu.startConfeti();
        }
    }


    /// <summary>
    /// Maps a level number to the name used in analytics events; any other number gives an empty
    /// name.
    /// </summary>
    string getLevel(int level)
    {
        switch (level) 
        {
            case 1:
                return "Basic";

            case 2:
                return "Pro";

            case 3:
                return "Master";

            case 4:
                return "Easy";

            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Keeps a running sum of all scores under "maxScoreKey" with no level suffix, so it never
    /// collides with the per-level best keys. For example, a stored 120 plus a score of 30 saves
    /// 150. The local totalScore here is separate from the field of the same name.
    /// </summary>
    private void saveTotalScore()
    {
        int totalScore = PlayerPrefs.GetInt("maxScoreKey");
        int score = GameManagerSingleton.instance.score;
        int level = GameManagerSingleton.instance.level;
        totalScore += score;
        PlayerPrefs.SetInt("maxScoreKey", totalScore);

        Analytics.CustomEvent("gameplayFinalScore " + score + " on " + getLevel(level));
        AchievementSingletonManager.instance.CheckAchievement3();
    }

    /// <summary>
    /// Returns true when the score beats the previous best saved in totalScore. In that case the
    /// best-score badge is hidden so the new tag can show instead. Otherwise the badge shows the
    /// old best: with a best of 40 and a score of 30 it reads the localized "best" followed by ":
    /// 40".
    /// </summary>
    private bool CheckMaxScore()
    {
        Image bestScore = GameObject.Find("BestScore").GetComponent<Image>();
        bestScore.GetComponentInChildren<Text>().enabled = true;
        bestScore.enabled = true;
        bool newScore = false;
        int score = GameManagerSingleton.instance.score;

        HUD.GetComponent<HudController>().AnimateScoreShine();

        if (score > totalScore)
        {
            newScore = true;
            bestScore.enabled = false;
            bestScore.GetComponentInChildren<Text>().enabled = false;
        }
        else
        {
            bestScore.GetComponentInChildren<Text>().text = LocalizationManager.instance.GetLocalizedValue("best") + ": " + totalScore;
        }

        return newScore;
    }


    public void setCoinText()
    {
        int storedCoins = PlayerPrefs.GetInt("ownedCoins");
        coinText.text = storedCoins.ToString();
    }

    /// <summary>
    /// Applies one tutorial step, 1 to 5, by dimming the cans the player should ignore to 30% grey
    /// and setting the step's localized text; other values do nothing. Step 1 moves the overlay by
    /// (-0.02, +0.02) on every call. Steps 3 and 4 read garbageItemsHolder[0], so at least one item
    /// must exist. Step 5 starts the countdown that Update finishes.
    /// </summary>
    public void setTrashCansShadowForTutorial(int trashCan)
    {
        Color shadowColor = new Color(0.3f, 0.3f, 0.3f);
        switch (trashCan)
        {
            case 1:
                tutoText.enabled = true;
                tutoText.text = LocalizationManager.instance.GetLocalizedValue("tuto_swipe_left1");
                shadowOverlay.SetActive(true);
                Vector3 shadowPosition = shadowOverlay.transform.position;
                shadowPosition.x -= 0.02f;
                shadowPosition.y += 0.02f;
                shadowOverlay.transform.position = shadowPosition;
                trashCan2.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan2.frontDumpster.GetComponent<SpriteRenderer>().color = shadowColor;
                switchCans.GetComponent<SpriteRenderer>().color = shadowColor;
                break;
            case 2:
                tutoText.text = LocalizationManager.instance.GetLocalizedValue("tuto_swipe_right1");
                trashCan1.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan1.frontDumpster.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan2.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan2.frontDumpster.GetComponent<SpriteRenderer>().color = Color.white;
                break;
            case 3:
                GameManagerSingleton.instance.garbageItemsHolder[0].setShadowColor(shadowColor);
                tutoText.text = LocalizationManager.instance.GetLocalizedValue("tuto_swipe_right2");
                trashCan1.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan1.frontDumpster.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan2.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan2.frontDumpster.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan3.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan3.frontDumpster.GetComponent<SpriteRenderer>().color = shadowColor;
                switchCans.GetComponent<SpriteRenderer>().color = Color.white;
                break;
            case 4:
                GameManagerSingleton.instance.garbageItemsHolder[0].setShadowColor(Color.white);
                tutoText.text = LocalizationManager.instance.GetLocalizedValue("tuto_swipe_left2");
                trashCan1.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan1.frontDumpster.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan2.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan2.frontDumpster.GetComponent<SpriteRenderer>().color = shadowColor;
                trashCan3.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan3.frontDumpster.GetComponent<SpriteRenderer>().color = Color.white;
                switchCans.GetComponent<SpriteRenderer>().color = shadowColor;
                break;
            case 5:
                // Starting the countdown here lets Update hide the text after textTime seconds and
                // enable throwing. The text is also recentred, enlarged by 10 points and
                // recoloured.
                isTextCountdown = true;
                tutoText.text = LocalizationManager.instance.GetLocalizedValue("tuto_ready");
                tutoText.rectTransform.anchoredPosition = new Vector2(0f, 0f);
                tutoText.fontSize += 10;
                tutoText.font = tutoTextFont;
                tutoText.color = new Color(34f / 255f, 134f / 255f, 34f / 255f); //Forest green
                trashCan1.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan1.frontDumpster.GetComponent<SpriteRenderer>().color = Color.white;
                trashCan3.GetComponent<SpriteRenderer>().color = Color.white;
                switchCans.GetComponent<SpriteRenderer>().color = Color.white;
                // The pause button appears only when the tutorial reaches its last step.
                pauseButton.SetActive(true);
                break;
        }
    }

    public HandTutoScript accessHandTuto()
    {
        return handTuto;
    }

    void RegisterForNotifications()
    {
    }
}
