/*
 * Drives the dino: the walk between two x limits, the hand-off from walking into a timed
 * garbage-throwing phase, the face and costume sprites, and opening the costume store on click.
 * PlayDinoWalk loops StartMovement, which chains MoveTo calls. GameStarAnimation sets gameStart,
 * so the next MoveTo to finish calls startThrowingGarbage. That call enables the countdown in
 * Update, which asks GameManagerSingleton for garbage items. The costume choice is saved to and
 * restored from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DinoController : MonoBehaviour
{
    public Animator anim;
    public List <Sprite> faceList;
    public GameObject dinoFace;
    public RushmoreFaces facesController;
    public bool isGameOver;
    public GarbageItem garbage;
    public GameObject costume;
    public Sprite costumeFrame1;
    public Sprite costumeFrame2;
    public Canvas storeMenu;
    public GameObject difficultySelection;
    public bool canOpenCostumes { get; set;}
    /// <summary>
    /// Step added to the elapsed time on each MoveTo iteration. It is also the wait between
    /// iterations.
    /// </summary>
    float lerpTime;
    const float movementTime = 0.05f;
    const float rightLimit = 0.65f;
    const float leftLimit = -0.65f;
    /// <summary>
    /// Counts throws since the last face change. OnHandsUpAnimation resets it when it reaches
    /// faceChangeSteps.
    /// </summary>
    int faceCounter = 0;
    const int faceChangeSteps = 3;
    const float leftScale = -0.9f;
    const float rightScale = 0.9f;
    /// <summary>
    /// Interval between garbage items. It shrinks during play; startThrowingGarbage and
    /// setStartTime reset it from GameManagerSingleton.
    /// </summary>
    float startTime = 1.4f;
    public bool gameStart = false;
    public bool canThrowGarbage = false;
    /// <summary>
    /// Countdown to the next garbage item. When it reaches zero, Update refills it with startTime.
    /// </summary>
    float timer;
    public SpriteFromTexture spr;
    public int level;

    const string costume1Key = "costume1";
    const string costume2Key = "costume2";

    void Awake()
    {
        lerpTime = 0.0006f;
    }

    void Start()
    {
        spr = new SpriteFromTexture();
        initDinoCostume();
    }

    void Update()
    {
        // Only levels 1 to 4 spawn garbage; any other level value lets the timer run without
        // creating items.
        if(canThrowGarbage) {
            timer -= Time.deltaTime;
            if(level == 1) {
                // The interval shrinks by 0.01 per second of play until it passes 0.56. For
                // example, from 1.4 that takes about 84 seconds.
                if(startTime >= 0.56f) {
                    startTime -= Time.deltaTime*0.01f;
                }
                if(timer <= 0) {
                    GameManagerSingleton.instance.CreateGarbageItems();
                    timer = startTime;
                }
            }
            else if (level == 2) {
                if(startTime >= 0.55f) {
                    startTime -= Time.deltaTime*0.01f;
                }
                if(timer <= 0) {
                    GameManagerSingleton.instance.CreateGarbageItems();
                    timer = startTime;
                }
            }
            else if (level == 3) {
                if(startTime >= 0.55f) {
                    startTime -= Time.deltaTime*0.01f;
                }
                if(timer <= 0) {
                    GameManagerSingleton.instance.CreateGarbageItems();
                    timer = startTime;
                }
            }
            else if (level == 4) {
                // Level 4 shrinks the interval faster, by 0.015 per second, and stops at a much
                // higher floor of 1.1.
                if(startTime >= 1.1f) {
                    startTime -= Time.deltaTime*0.015f;
                }

                if(timer <= 0) {
                    GameManagerSingleton.instance.CreateGarbageItems();
                    timer = startTime;
                }
            }
        }
    }

    #region Costume_Store

    void OnMouseDown()
    {
        // Clicking the dino toggles the store: it closes an open store, or else closes the other
        // menus and opens a new one. Clicks are ignored while costumes are locked or the tutorial
        // video plays.
        if(canOpenCostumes && !GameManagerSingleton.instance.tutoVideo) {
            if(GameObject.FindGameObjectWithTag("storeMenu")) {
                Destroy(GameObject.FindGameObjectWithTag("storeMenu"));
            }
            else {
                SoundManager.instance.PlayButtonSound();
                DestroyGameObjectWithTag("OtherGamesMenu");
                DestroyGameObjectWithTag("OptionsMenu");
                Instantiate(storeMenu, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
            }
        }
    }

    void DestroyGameObjectWithTag(string tag)
    {
        if(GameObject.FindGameObjectWithTag(tag)) {
            Destroy(GameObject.FindGameObjectWithTag(tag));
        }
    }

    #endregion

    public void GameStarAnimation() {
        // The string form stops coroutines started by that name, such as the StartMovement loop
        // from PlayDinoWalk.
        StopCoroutine("MoveTo");
        StopCoroutine("StartMovement");
        checkNumberOfPlays();
        checkNumberOfPlaysAds();

        if(GameManagerSingleton.instance.isTuto) {
            try {
                // GameObject.Find returns null when nothing matches, so SetActive throws; the
                // catch only logs it.
                GameObject.Find("Pause").SetActive(false);
            }
            catch (System.Exception e)
            {
                Debug.Log("Pause button object not found"+e);
            }
        }
        // Read at the end of MoveTo to begin throwing once, since startThrowingGarbage clears it
        // again.
        gameStart = true;
    }

    void checkNumberOfPlays() {
        // A missing key reads as 0. The count stops rising at 10, and the ads count below stops at
        // 6.
        int playCount = PlayerPrefs.GetInt("NumberOfPlays");
        if(playCount < 10) {
            playCount++;
            PlayerPrefs.SetInt("NumberOfPlays", playCount);
        }
    }

    void checkNumberOfPlaysAds() {
        int playCount = PlayerPrefs.GetInt("NumberOfPlaysAds");
        if(playCount < 6) {
            playCount++;
            PlayerPrefs.SetInt("NumberOfPlaysAds", playCount);
        }
    }

    IEnumerator StartMovement() {
        var destinationLeft = new Vector3(leftLimit, transform.position.y, transform.position.z);
        var destinationRight = new Vector3(rightLimit, transform.position.y, transform.position.z);
        // Walks left, then right, forever. Each MoveTo finishes before the next starts, because it
        // is yielded.
        while(true) {
          yield return StartCoroutine(MoveTo(destinationLeft, leftScale));
          yield return StartCoroutine(MoveTo(destinationRight, rightScale));
        }
    }

    IEnumerator MoveTo(Vector3 destination, float scale)
    {
        var timeEllapsed = 0f;
        Vector3 origin = transform.position;
        // With 0.0006 added per step, the loop runs about 84 times to cover the 0.05 span. The
        // position is lerped by the elapsed fraction.
        while(timeEllapsed < movementTime)
        {
          transform.position = Vector3.Lerp(origin, destination, timeEllapsed/movementTime);
          timeEllapsed += lerpTime;
          yield return new WaitForSeconds(lerpTime);

        }
        // Flips the sprite to face the new side once the move ends.
        SetDinoScale(scale);
        if(gameStart) {
            startThrowingGarbage();
        }
    }

    public void startThrowingGarbage(bool restartTime = true)
    {
        gameStart = false;
        anim.Play("DinoIdle");

        // In the tutorial, the difficulty menu opens instead of the throwing phase.
        if(GameManagerSingleton.instance.isTuto) {
            Instantiate(difficultySelection, Vector3.zero, Quaternion.identity);
        }
        else {
            canThrowGarbage = true;
            // Passing false keeps the current interval and timer, so a paused run continues at its
            // reached pace. Otherwise the first item comes after 0.6 seconds.
            if(restartTime) {
                startTime = GameManagerSingleton.instance.garbageTime;
                timer = 0.6f;
            }

        }
    }

    public void setStartTime() {
        startTime = GameManagerSingleton.instance.garbageTime;
    }


    public void ThrowGarbage() {
        if (garbage != null) {
            garbage.MoveGarbageInArc();
        }

        // Switches the costume to its throwing frame. costumeAnimationStart restores frame 1
        // through OnIdleStart.
        if(costumeFrame2) {
            costume.GetComponent<SpriteRenderer>().sprite = costumeFrame2;
        }
    }


    // posição usada para dar start no movimento do lixo
    public Vector3 getDinoGarbagePosition()
    {
        Vector3 position = this.transform.position;
        position.y -= 0.5f;

        // A negative x scale means the left-facing flip. The offset then goes right, otherwise
        // left. For example, at (0.65, 2, 0) with scale 0.9, the result is (0.15, 1.5, 0).
        if(this.transform.localScale.x < 0.0f) {
            position.x += 0.5f;
        }
        else {
            position.x -= 0.5f;
        }
        return position;
    }

    void SetDinoScale(float scale) {
      var localscale = transform.localScale;
      localscale.x = scale;
      transform.localScale = localscale;
    }

    public void PlayDinoWalk() {
      anim.Play("DinoWalk");
      StartCoroutine("StartMovement");
    }

    public void PlayGameOverDino() {
      dinoFace.GetComponent<SpriteRenderer>().sprite = faceList[0];
      anim.speed = 2f;
    }

    public void PlayThrowAmnimation()
    {
      faceCounter++;
      anim.SetTrigger("dinoThrow");
    }

    public void OnHandsUpAnimation() {
        if(faceCounter == faceChangeSteps) {
          faceCounter = 0;
          // Integer Random.Range leaves out the upper bound, so the index runs from 1 to Count -
          // 1. Index 0 is kept for PlayGameOverDino.
          dinoFace.GetComponent<SpriteRenderer>().sprite = faceList[Random.Range(1, faceList.Count)];
        }
    }

    public void OnIdleEnd() {
    }

    public void OnIdleStart() {
        costumeAnimationStart();
    }


    public void MoveDinoLeft() {
        var destination = new Vector3(leftLimit, transform.position.y, transform.position.z);
        StartCoroutine(MoveTo(destination, leftScale));
    }

    public void MoveDinoRight() {
        var destination = new Vector3(rightLimit, transform.position.y, transform.position.z);
        StartCoroutine(MoveTo(destination, rightScale));
    }

    #region Costume_Methods

    /// <summary>
    /// Loads both frame textures from Resources by the saved paths. A null model hides the costume.
    /// Either way the choice is written back to PlayerPrefs.
    /// </summary>
    public void setCostumeFrames(CostumeModel costumeData = null) {
        if(costumeData != null) {
            costume.SetActive(true);
            costumeFrame1 = spr.SpriteFromTexture2D(Resources.Load(costumeData.frame1) as Texture2D);
            costumeFrame2 = spr.SpriteFromTexture2D(Resources.Load(costumeData.frame2) as Texture2D);
            costume.GetComponent<SpriteRenderer>().sprite = costumeFrame1;
        }
        else {
            costume.SetActive(false);
        }
        saveCostumeData(costumeData);
    }

    public void costumeAnimationStart() {
        if(costumeFrame1) {
            costume.GetComponent<SpriteRenderer>().sprite = costumeFrame1;
        }
    }

    void saveCostumeData(CostumeModel data) {
        // Only the first key is cleared. initDinoCostume checks just that key to decide on no
        // costume.
        if(data == null) {
            PlayerPrefs.SetString(costume1Key, string.Empty);
        }
        else {
            PlayerPrefs.SetString(costume1Key , data.frame1);
            PlayerPrefs.SetString(costume2Key , data.frame2);
        }
    }

    void initDinoCostume() {
        string dataFrame1 = PlayerPrefs.GetString(costume1Key);
        // PlayerPrefs.GetString returns an empty string for a missing key, so a first launch
        // starts without a costume.
        if(dataFrame1 != null && dataFrame1 == string.Empty) {
            setCostumeFrames(null);
        }
        else {
            string dataFrame2 = PlayerPrefs.GetString(costume2Key);
            CostumeModel data = new CostumeModel(dataFrame1, dataFrame2);
            setCostumeFrames(data);
        }
    }
    #endregion
}
