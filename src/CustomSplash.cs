/*
 * Shows the splash for a three-second countdown, then enables and starts the gameplay music,
 * unlocks the dino's costumes, marks the splash as shown in the game manager and hides itself.
 * Awake skips the countdown and hides the splash at once when the game manager says it was already
 * passed. On the first run only, LateUpdate also launches the tutorial video.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class CustomSplash : MonoBehaviour
{
    public MainMenu mainMenu;
    public DinoController dino;
    public MainMenuHandController handController;

    public MediaPlayerFullScreenCtrl tutoVideo; //to be used to start tuto video
    private bool isVideoInstantiated; //to be used to start tuto video

    const string kFirstTimeGame = "firstTime";
    /// <summary>
    /// Countdown in seconds; LateUpdate subtracts each frame's time until it drops below zero.
    /// </summary>
    private float timeInSecs = 3f;

    void Awake()
    {
        // A negative timeout keeps the device screen from dimming while the game runs.
        Screen.sleepTimeout = -1;
        // Costumes stay locked until the splash finishes or is skipped.
        dino.canOpenCostumes = false;
        // in case splashscreen has been passed for some reason (for ex: we're playing on the same scene
        if (GameManagerSingleton.instance && GameManagerSingleton.instance.splashScreen == false)
        {
            dino.canOpenCostumes = true;
            timeInSecs = 0f;
            this.gameObject.SetActive(false);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        timeInSecs -= Time.deltaTime;

        if (timeInSecs < 0)
        {
            SoundManager.instance.musicSource.enabled = true;
            SoundManager.instance.PlayGameplayMusic();
            GameManagerSingleton.instance.splashScreen = false;
            timeInSecs = 0;
            dino.canOpenCostumes = true;
            // GetInt returns 0 when the key was never saved, so a fresh install plays the video.
            if (PlayerPrefs.GetInt(kFirstTimeGame) == 0)
            {
                startTutoVideo();
                PlayerPrefs.SetInt(kFirstTimeGame, 1);
            }
            this.gameObject.SetActive(false);
        }

    }

    public void startTutoVideo()
    {
        if (!isVideoInstantiated)
        {
            // The flag is set before instantiating, so repeated calls create only one video; the
            // field then holds the new copy instead of the prefab.
            isVideoInstantiated = true;
            tutoVideo = Instantiate(tutoVideo, Vector3.zero, Quaternion.identity); //to be used to start tuto video
        }
    }

    private void ScheduleNotification()
    {
    }

    private string getLocalNotificationMessage()
    {
        // The integer Range excludes its upper bound, so the values 0 to 2 map to the three push
        // texts.
        int randomMessage = Random.Range(0, 3);
        switch (randomMessage)
        {
            case 0:
                return LocalizationManager.instance.GetLocalizedValue("push_1_text");
            case 1:
                return LocalizationManager.instance.GetLocalizedValue("push_2_text");
            case 2:
                return LocalizationManager.instance.GetLocalizedValue("push_3_text");
            default:
                return string.Empty;
        }
    }

    private void CancelAllNotifications()
    {
    }
}
