/*
 * Fills the score menu from PlayerPrefs at Start with per-level best scores, the total and the
 * coin count. On long screens it also moves the back button and coin display down.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScrollMenuScript : MonoBehaviour
{
    public Text score1;
    public Text score2;
    public Text score3;
    public Text totalScore;
    public Text coinNumber;
    public bool isGameOverMenu;

    public RectTransform backbutton;
    public RectTransform coins;

    private GameObject mainMenu;

    void Awake()
    {
        // Always reset to false on load, whatever value was set in the inspector.
        isGameOverMenu = false;
    }

    void Start(){
        adjustTopForLongScreens();
		startScoreLabels();
        setCoinText();
    }

    void Update(){

    }

    void setCoinText() {
        int coins = PlayerPrefs.GetInt("ownedCoins"); ;
        coinNumber.text = coins.ToString();
    }

    void startScoreLabels() {
        // Per-level bests use the key plus the level number, for example maxScoreKey2; the bare
        // key holds the total, and a missing key shows 0.
        string overralScore = "maxScoreKey";
        int score = PlayerPrefs.GetInt(overralScore + "1");
        score1.text = "Best Level 1: " + score; 
        score = PlayerPrefs.GetInt(overralScore + "2");
        score2.text = "Best Level 2: " + score;
        score = PlayerPrefs.GetInt(overralScore + "3");
        score3.text = "Best Level 3: " + score;
        score = PlayerPrefs.GetInt(overralScore);
        totalScore.text = "Total: " + score;
    }

    public void adjustTopForLongScreens() {
		// Exact float comparison, so the shift happens only when scaleRatio returns exactly 0.85f.
		if (ConstVars.scaleRatio() == 0.85f) {
			moveUITransform(backbutton);
			moveUITransform(coins);
		}
    }

	public void moveUITransform(RectTransform transform) {
		Vector3 newTransform = transform.localPosition;
		// Each call moves the element 35 units further down in its parent's space.
		newTransform.y -= 35f;
		transform.localPosition = newTransform;
	}



}
