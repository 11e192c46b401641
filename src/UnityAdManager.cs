/*
 * Initializes Unity Ads on Awake and shows the rewarded placement on request. When a non-gameplay
 * ad finishes, the lost round restarts through the game-over menu with time frozen under a
 * PauseHold instance. The isGameplayAd field carries the caller's choice from ShowAd to the result
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdManager : MonoBehaviour {
 public string placementId = "rewardedVideo";
    public GameOverMenu gameOverMenu;
    public PauseHold pauseHold;
    bool isGameplayAd;

    void Awake()
    {
        loadUnityAd();
    }
    // Use this for initialization
    void Start()
    {
        Debug.Log("Unity Ads initialized: " + Advertisement.isInitialized);
        Debug.Log("Unity Ads is supported: " + Advertisement.isSupported);
        Debug.Log("Unity Ads test mode enabled: " + Advertisement.testMode);


    }

    // Update is called once per frame
    void Update()
    {
        bool adReady = Advertisement.IsReady(placementId);
    }

    void loadUnityAd()
    {
        string gameId = "YOUR_UNITY_ADS_GAME_ID";
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId);
        }

    }
    IEnumerator ShowAdWhenReady()
    {
        // Polls once per frame until the placement has loaded.
        while (!Advertisement.IsReady(placementId))
            yield return null;

        var options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, options);
    }

    public bool isAdvertisementReady()
    {
        return Advertisement.IsReady(placementId);
    }

    /// <summary>
    /// zone is not read; placementId always decides what is shown.
    /// </summary>
    public void ShowAd(string zone = "",bool isGameplayAd = false)
    {
        this.isGameplayAd = isGameplayAd;
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, options);
    }
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            if (!isGameplayAd)
            {

                gameOverMenu.retryCurrentGame();
                // Time is stopped after the retry, so the restarted round stays frozen while the
                // PauseHold instance exists.
                Time.timeScale = 0f;
                PauseHold hold = Instantiate(pauseHold, new Vector3(0, 0, 0), Quaternion.identity);
            }

        }
   
        else if (result == ShowResult.Skipped)
        {

        }
        else if (result == ShowResult.Failed)
        {

        }
    }
}
