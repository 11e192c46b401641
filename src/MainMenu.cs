/*
 * Runs the main menu. On start it silently signs in to Google Play Games, hides the no-ads button
 * once that purchase is stored in PlayerPrefs, shows a free tag at 100 or more coins, and lowers
 * the top buttons for one screen ratio. Each frame it adds tilt-driven sideways velocity to the
 * play, gift and costume buttons. Dropping the dragged garbage object triggers a ScreenSetup
 * action chosen by the public collision flags. The leaderboard buttons sign in or open the board,
 * and SaveLeaderboardScore reports a level's score.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// Hidden once the no-ads purchase is recorded; Update reads its active state to decide whether
    /// to shift the tutorial button.
    /// </summary>
    public Button adsButton;
    public ScreenSetup mainScreen;
    
    string leaderboardID = string.Empty;
    
    public Image free;

    public RectTransform settingsButton;
    public RectTransform coinNumber;
    public RectTransform noAdsButton;
    public RectTransform trophyButton;
    public RectTransform tutoVideoButton;
    public GameObject notePopup;
    public GameObject playButton;
    public GameObject playButtonCenter;
    public GameObject giftButton;
    public GameObject costumeButton;
    const string basicID = "basic_1";
    const string proID = "Pro_1";
    const string masterID = "Master_1";
    public GameObject dragGarbage;
    Vector3 startPosition;
    /// <summary>
    /// Read by OnEndDrag to choose which ScreenSetup action a drop triggers.
    /// </summary>
    public bool giftDragCollide;
    public bool playDragCollide;
    public bool outfitDragCollide;
    public GameObject coinPopup;
    /// <summary>
    /// Makes sure the tutorial button shifts left only once, not every frame.
    /// </summary>
    bool isTutoButtonMoved = false;
    const string kCoinPopup = "coinPopupShown";
    public MediaPlayerFullScreenCtrl tutoVideo;
    public MediaPlayerFullScreenCtrl tutoVideoHolder;

    void Start()
    {
        free.enabled = false;
        InitGooglePlayGamesServices();
        Color myNewColor = new Color(0.3f, 0.3f, 0.3f);
        // PlayerPrefs.GetInt returns 0 for a missing key, so only a stored 1 hides the no-ads
        // button.
        int isNoAdPurchased = PlayerPrefs.GetInt("IAPAds");
        if (isNoAdPurchased == 1)
        {
            adsButton.gameObject.SetActive(false);
        }
        showFreeTag();
        adjustTopForLongScreens();
    }

    void Update()
    {
        moveButtons(playButton.GetComponent<Rigidbody2D>());
        moveButtons(giftButton.GetComponent<Rigidbody2D>());
        moveButtons(costumeButton.GetComponent<Rigidbody2D>());
        // When the ads button is inactive, the tutorial button moves 35 units left to fill its
        // place. The flag stops the shift from repeating.
        if (adsButton.gameObject.activeInHierarchy == false && !isTutoButtonMoved)
        {
            Vector3 newTransform = tutoVideoButton.localPosition;
            newTransform.x -= 35;
            tutoVideoButton.localPosition = newTransform;
            isTutoButtonMoved = true;
        }
    }

    public void adjustTopForLongScreens()
    {
        // Only when scaleRatio returns exactly 0.85 are these five elements lowered by 35 units
        // each.
        if (ConstVars.scaleRatio() == 0.85f)
        {
            moveUITransform(settingsButton);
            moveUITransform(noAdsButton);
            moveUITransform(trophyButton);
            moveUITransform(coinNumber);
            moveUITransform(tutoVideoButton);
        }
    }

    public void moveUITransform(RectTransform transform)
    {
        Vector3 newPos = transform.localPosition;
        newPos.y -= 35;
        transform.localPosition = newPos;
    }

    public void showFreeTag()
    {
        int ownedCoins = PlayerPrefs.GetInt("ownedCoins");
        // Uses the same 100-coin threshold as showCoinPopup, so the tag shows exactly when the
        // popup can open.
        if (ownedCoins >= 100)
        {
            free.enabled = true;
        }
        else
        {
            free.enabled = false;
        }
    }

    public void showFreeTagForFirstPopup()
    {
        free.enabled = true;
    }

    public void showCoinPopup()
    {
        int ownedCoins = PlayerPrefs.GetInt("ownedCoins");
        if (ownedCoins >= 100)
        {
            Instantiate(coinPopup, Vector3.zero, Quaternion.identity);
        }
    }
    void moveButtons(Rigidbody2D button)
    {
        // The base multiplier is -10. A button right of world x 0 tilted further right is scaled
        // by its distance. At x = 2 it becomes -20, and with acceleration 0.5 and deltaTime 0.02
        // this adds 0.2 to x velocity. Tilting back toward the centre keeps -10, giving -0.1.
        float newXPosition = Camera.main.ScreenToWorldPoint(button.transform.position).x;
        float moveMultiplier = -10f;

        if (newXPosition > 0)
        {
            if (Input.acceleration.x > 0)
            {
                moveMultiplier = moveMultiplier * newXPosition;
            }
        }
        else if (newXPosition < 0)
        {
            if (Input.acceleration.x < 0)
            {
                moveMultiplier = moveMultiplier * (-1 * newXPosition);
            }
        }
        else if (newXPosition == 0)
        {
            moveMultiplier = moveMultiplier * 1;
        }


        // The change is added to the current velocity rather than replacing it, so a steady tilt
        // keeps speeding the button up frame after frame.
        float moveHorizontal = -Input.acceleration.x * moveMultiplier * Time.deltaTime;
        Vector2 backgroundMovement = button.velocity;
        backgroundMovement.x += moveHorizontal;
        button.velocity = backgroundMovement;

    }

    private void authenticateIOSUser()
    {
        // Signs in through the platform social API; success opens the leaderboard, failure shows
        // the note popup.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                Instantiate(notePopup, Vector3.zero, Quaternion.identity);
            }
        });
    }

    private void InitIOSSocialServices()
    {

        // Only checks the existing sign-in state and never starts authentication itself.
        if (!Social.localUser.authenticated)
        {
            Instantiate(notePopup, Vector3.zero, Quaternion.identity);
        
        }
        else
        {
            Social.ShowLeaderboardUI();
        }
    }

    void InitGooglePlayGamesServices()
    {
        PlayGamesClientConfiguration config =
                new PlayGamesClientConfiguration.Builder()
                .Build();
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // Passing true signs in silently, without a consent dialog; SignInCallback ignores the
        // result either way.
        PlayGamesPlatform.Instance.Authenticate(SignInCallback, true);
    }

    public void NoAdsButtonPressed()
    {

        SoundManager.instance.PlayButtonSound();
        int isNoAdPurchased = PlayerPrefs.GetInt("IAPAds");


        // Starts the purchase only while no purchase is stored; a stored 1 makes the button do
        // nothing beyond its sound.
        if (isNoAdPurchased == 0)
        {
            Analytics.CustomEvent("mainMenuNoAdsButtonPressed");
            Purchaser.instance.BuyNoAds();
        }

    }

    public void LeaderboardButtonPressed()
    {
        SoundManager.instance.PlayButtonSound();
        Analytics.CustomEvent("mainMenuLeaderboardsButtonPressed");
        if (!PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Sign in with Play Game Services, showing the consent dialog
            // by setting the second parameter to isSilent=false.
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
        else
        {
            // Show the default leaderboard UI.
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Shows or hides all the main menu controls together; true hides them.
    /// </summary>
    void hideMenuUI(bool hide)
    {
        playButtonCenter.SetActive(!hide);
        coinNumber.gameObject.SetActive(!hide);
        settingsButton.gameObject.SetActive(!hide);
        trophyButton.gameObject.SetActive(!hide);
        adsButton.gameObject.SetActive(!hide);
        giftButton.gameObject.SetActive(!hide);
        playButton.gameObject.SetActive(!hide);
        costumeButton.gameObject.SetActive(!hide);
    }

    public void tutoVideoButtonPressed()
    {
        // Copies the prefab reference into tutoVideoHolder, then spawns a new copy of it; the
        // spawned object is not kept.
        tutoVideoHolder = tutoVideo;
        Instantiate(tutoVideoHolder, Vector3.zero, Quaternion.identity);
    }

    public void SignInCallback(bool success)
    {
    }

   

    public void SaveLeaderboardScore(int level, int score)
    {
        string levelString = string.Empty;
        // Scores are reported only for a signed-in user.
        if (PlayGamesPlatform.Instance.localUser.authenticated)
        {
            // Levels 1 to 3 map to the three medium leaderboards; any other level leaves the ID
            // empty.
            switch (level)
            {
                case 1:
                    levelString = GPGSIds.leaderboard_emerald_forest_medium;
                    break;
                case 2:
                    levelString = GPGSIds.leaderboard_thirsty_desert_medium;
                    break;
                case 3:
                    levelString = GPGSIds.leaderboard_iceberg_bay_medium;
                    break;
            }

            PlayGamesPlatform.Instance.ReportScore(score, levelString, (bool success) =>
            {
                
            });
        }


        
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stores the start position so OnEndDrag can put the object back.
        startPosition = dragGarbage.transform.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Follows the pointer in screen coordinates taken from Input.mousePosition.
        dragGarbage.transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // At most one action fires: outfit takes priority over play, and play over gift.
        if (outfitDragCollide == true)
        {
            mainScreen.storeButtonPressed();
        }
        else if (playDragCollide == true)
        {
            mainScreen.playButtonPressed();
        }
        else if (giftDragCollide == true)
        {
            mainScreen.giftButtonPressed();
        }

        // The object returns to its start position whether or not an action fired.
        dragGarbage.transform.position = startPosition;
    }
}
