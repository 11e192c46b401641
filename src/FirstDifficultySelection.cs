/*
 * Lets the player pick basic (level 1) or easy (level 4) on the first run, then starts the guided
 * tutorial. The arrow swaps the single level button's sprite between the two choices. Each confirm
 * handler logs an analytics event, stores the level in the game manager, the preferences and the
 * dino, and sets speed and spawn timing. It then calls startTuto, which spawns the first garbage
 * item, plays the hand swipe hint and destroys this selector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class FirstDifficultySelection : MonoBehaviour {
    public Sprite basicButton;
    public Sprite kidsButton; 
    public Button levelButton;
    private int level;
    HandTutoScript handTuto;
    GameObject boxCollider;

    // Use this for initialization
    void Start () {
        GameManagerSingleton.instance.level = 1;
        level = 1;
        // Needs an object named Background with a ScreenSetup in the scene; startTuto uses
        // handTuto later.
        handTuto = GameObject.Find ("Background").GetComponent<ScreenSetup> ().accessHandTuto ();
        boxCollider = GameObject.Find ("BoxCollider");
       
    }
    
    // Update is called once per frame
    void Update () {
	
	}

    public void arrowPressed() {
        // Only the values 1 and 4 toggle; any other level leaves the button unchanged.
        if (level == 1) {
            level = 4;
            levelButton.GetComponent<Image>().sprite = kidsButton;
        }
        else if (level == 4) {
            level = 1;
            levelButton.GetComponent<Image>().sprite = basicButton;
        }
    }

    public void kidsButtonPressed() {
		Analytics.CustomEvent ("tutoEasySelected");
        GameManagerSingleton.instance.level = 4;
	    PlayerPrefs.SetInt ("levelPlayed", 4);
        // repeatTime is not set here, so it keeps its previous value.
        GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel4Speed;
        GameManagerSingleton.instance.garbageTime = ConstVars.kGarabageTime4;
        GameManagerSingleton.instance.arcSpeed = ConstVars.kArcSpeed4;
        GameObject.Find ("Dino").GetComponent <DinoController> ().level = 4;
        startTuto();
    }

    public void levelButtonPressed() {
        if (level == 4) { kidsButtonPressed(); return; }
		Analytics.CustomEvent ("tutoBasicSelected");
        GameManagerSingleton.instance.level = 1;
		PlayerPrefs.SetInt ("levelPlayed", 1);
        GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel1Speed;
        GameManagerSingleton.instance.repeatTime = ConstVars.kLevel1SpawnSpeed;
        GameManagerSingleton.instance.arcSpeed = ConstVars.kArcSpeed1;
        GameManagerSingleton.instance.garbageTime = ConstVars.kGarabageTime1;
        GameObject.Find ("Dino").GetComponent <DinoController> ().level = 1;
        startTuto();
    }

    void startTuto () {
        GameManagerSingleton.instance.CreateGarbageItemAtIndex (1, 1);
        handTuto.gameObject.SetActive (true);
        handTuto.SwipeAnimationLeft ();
        GameObject.Find ("Background").GetComponent<ScreenSetup> ().setTrashCansShadowForTutorial (1);
        // Runs last, after the tutorial is set up, so the selector is removed once its job is
        // done.
        Destroy(this.gameObject);
    }
}
