/*
 * Drives the gameplay HUD: combo text, floating combo and coin bonus labels, the coin counter,
 * score shine and the pause button. Start hides the combo text, score shine and best-score
 * widgets, and moves top elements down on long screens. Floating labels are instantiated under
 * this object and placed by mapping a world point through the main camera's viewport onto this
 * object's RectTransform size. ShowCoinNumber shows the counter, adds the bonus to the saved coin
 * total and starts a two-second timer that Update counts down to hide the counter.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;


public class HudController : MonoBehaviour
{
    public GameObject ecoText;
    public GameObject comboBonus;
    public GameObject coinBonus;
    public ScreenSetup mainScreen;
    public Image scrollShine;
    public GameObject coinNumber;
    public RectTransform score;
    public GameObject pause;
    public Image bestScore;
    public Text bestScoreText;

    /// <summary>
    /// isTimer and bonusTimer form one countdown; each ShowCoinNumber call resets it to 2 seconds,
    /// so rapid bonuses keep the counter visible longer.
    /// </summary>
    bool isTimer = false;
    float bonusTimer = 2.0f;

    void Start()
    {
        this.HideComboText();
        adjustTopForLongScreens();
        scrollShine.enabled = false;

        bestScore.enabled = false;
        bestScoreText.enabled = false;
    }

    void Update() {
        if (isTimer) {
            bonusTimer -= Time.deltaTime;
            if (bonusTimer <= 0)
            {
                bonusTimer = 2.0f;
                coinNumber.SetActive(false);
                isTimer = false;
            }
        }
    }

    public void adjustTopForLongScreens() {
        // Moves the score, pause and best-score elements 35 units down only when
        // ConstVars.scaleRatio() returns exactly 0.85.
        if (ConstVars.scaleRatio() == 0.85f)
        {
            moveUITransform(score);
            moveUITransform(pause.GetComponent<RectTransform>());
            moveUITransform(bestScore.GetComponent<RectTransform>());
        }
    }

    public void moveUITransform(RectTransform transform) {
        Vector3 scorePosition = transform.localPosition;
        scorePosition.y = scorePosition.y - 35;
        transform.localPosition = scorePosition;
    }

    public void ShowComboText()
    {
        ecoText.SetActive(true);
        ecoText.GetComponent<EcoTextScript>().ShowComboText();
    }
    public void HideComboText() {
        ecoText.SetActive(false);
    }

    public void ShowComboBonus(Vector3 location, int score) {
        GameObject bonusText = GameObject.Instantiate(comboBonus, new Vector3(0, 0, 1), Quaternion.identity);
        bonusText.transform.SetParent(this.transform, false);
        bonusText.GetComponent<Text>().text = "+" + score;

        RectTransform transform = this.gameObject.GetComponent<RectTransform>();
        Vector3 viewportLocation = Camera.main.WorldToViewportPoint(location);
        // Example: with a 1000 by 1600 RectTransform and viewport point (0.5, 0.5), x = 500 - 600
        // = -100 and y = 800 - 720 = 80.
        Vector2 convertedPos = new Vector2((viewportLocation.x * transform.sizeDelta.x) - (transform.sizeDelta.x * 0.6f), (viewportLocation.y * transform.sizeDelta.y) - (transform.sizeDelta.y * 0.45f));
        bonusText.transform.localPosition = convertedPos;

    }

    public void onPauseButtonPressed() {
        Analytics.CustomEvent("gameplayPauseButtonPressed");
        SoundManager.instance.PlayButtonSound();
        mainScreen.pauseGamePlay();
    }
    public void AnimateScoreShine() {
        EnableScoreShine(true);
        scrollShine.GetComponent<Animator>().SetTrigger("scrollShineRotation");
    }

    public void EnableScoreShine(bool isEnabled) {
        scrollShine.enabled = isEnabled;
    }

    public void ShowCoinBonus(Vector3 location, int bonus, float xOffset)
    {
        GameObject bonusText = GameObject.Instantiate(coinBonus, new Vector3(0, 0, 1), Quaternion.identity);
        bonusText.transform.SetParent(this.transform, false);
        bonusText.GetComponentInChildren<Text>().text = "+" + bonus.ToString();

        RectTransform transform = this.gameObject.GetComponent<RectTransform>();
        var viewportLocation = Camera.main.WorldToViewportPoint(location);
        // Same mapping as ShowComboBonus, but the horizontal factor comes from the caller and the
        // vertical factor is 0.35 instead of 0.45.
        Vector2 convertedPos = new Vector2((viewportLocation.x * transform.sizeDelta.x) - (transform.sizeDelta.x * xOffset), (viewportLocation.y * transform.sizeDelta.y) - (transform.sizeDelta.y * 0.35f));
        bonusText.transform.localPosition = convertedPos;

    }

    public void ShowCoinNumber(int bonus)
    {
        coinNumber.GetComponent<Text>().text = bonus.ToString();
        coinNumber.SetActive(true);
        isTimer = true;
        bonusTimer = 2.0f;
        // Adds the bonus to the persisted ownedCoins total; a missing key reads as 0.
        int coins = PlayerPrefs.GetInt("ownedCoins");
        coins += bonus;
        PlayerPrefs.SetInt("ownedCoins", coins);
    }
}
