/*
 * Counts down from 4 after a pause, using unscaled time at 2.5 times speed, so the countdown lasts
 * about 1.6 real seconds. A sound plays each time the whole-second value drops. At zero, play
 * resumes and the object destroys itself.
 */
using UnityEngine.UI;
using UnityEngine;

public class PauseHold : MonoBehaviour
{
    private float timeInSecs;
    private float timeAcceleration;
    private int totalTime = 4;
    public Text timer;
    public ScreenSetup mainScreen;

    // Use this for initialization
    void Start()
    {
        timeAcceleration = 2.5f;
        initCountDownTimer();
        mainScreen = GameObject.Find("Background").GetComponent<ScreenSetup>();
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time is needed because Time.timeScale is still paused while this runs.
        timeInSecs -= Time.unscaledDeltaTime * timeAcceleration;

        int time = Mathf.FloorToInt(timeInSecs);
        // Example: 3.9 floors to 3, which is below 4, so totalTime becomes 3 and one sound plays;
        // floors 3, 2, 1 and 0 give four sounds, at most one per frame.
        if (time < totalTime && totalTime > 0)
        {
            totalTime--;
            SoundManager.instance.PlayCountDown();
        }

        if (timeInSecs < 0)
        {
            mainScreen.isPaused = false;
            // Restores normal time, ending the pause.
            Time.timeScale = 1.0f;
            timeInSecs = 0;
            totalTime = 4;
            Destroy(this.gameObject);
        }

        // The int cast truncates, so 0.7 shows as 0.
        int timertext = (int)timeInSecs;
        timer.text = timertext.ToString();
    }

    private void initCountDownTimer()
    {
        timeInSecs = totalTime;
        timer.text = timeInSecs.ToString();
    }
}
