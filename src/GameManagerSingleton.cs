/*
 * Holds one round's state across scene loads: the level and its speeds, the score and combo
 * counters, the tutorial's progress and the garbage in play. It makes the garbage the dino
 * throws (CreateGarbageItems at each spawn interval, CreateGarbageItemAtIndex for the tutorial's
 * items) and the garbage of the game-over rain, and removes the garbage in play at game over.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameManagerSingleton : MonoBehaviour
{
    //Singleton
    public static GameManagerSingleton instance = null;

    // The four garbage prefabs: index 0..3 carry the tags GarbageType1..4 (green, red, yellow, blue).
    public GarbageItem[] garbageItems;
    // The coin item prefab (tag "coin"); GarbageItem.setCoinTag gives it a colour when thrown.
    public GarbageItem coinGarbage;

    public int level;
    public float gameSpeed, arcSpeed, garbageTime, repeatTime;
    public int score;
    public int scoreMultiplier = 1;
    public int totalCombo, comboStreak, totalThreeCombo, totalFourCombo;
    public bool gameOver, isGameplay, isTuto, tutoVideo;
    public bool splashScreen = true;
    public int tutoState, tutoStateComboCounter;
    public bool tutoStateTwoCombo, tutoButtonPressed;

    // Thrown items that can still be swiped sideways, oldest first.
    public List<GarbageItem> swipeGarbageItems = new List<GarbageItem>();
    // Every thrown item still in play, oldest first.
    public List<GarbageItem> garbageItemsHolder = new List<GarbageItem>();

    // One throw in coinChance is the coin item.
    private const int coinChance = 10;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // The tutorial runs until TrashCan saves the key as 0 at its last step.
        isTuto = PlayerPrefs.GetInt(ConstVars.tutoKey, 1) == 1;
    }

    public void CreateGarbageItems()
    {
        // Basic and Easy play on three cans (types 1, 2, 3 and 3): no blue items there.
        int colours = (level == 1 || level == 4) ? 3 : 4;

        if (Random.Range(0, coinChance) == 0)
            throwGarbage(coinGarbage);
        else
            throwGarbage(garbageItems[Random.Range(0, colours)]);
    }

    // index is the garbage type 1..4; identifier is the number of that colour's item in the tutorial.
    public void CreateGarbageItemAtIndex(int index, int identifier)
    {
        GarbageItem item = throwGarbage(garbageItems[index - 1]);
        item.garbageIdentifier = identifier;
        item.isSecondRedTutoGarbage = index == 2 && identifier == 2;
    }

    public void createGarbageForRainAtposition(Vector3 position)
    {
        GarbageItem prefab = garbageItems[Random.Range(0, garbageItems.Length)];
        GarbageItem item = Instantiate(prefab, position, Quaternion.identity);
        item.isRain = true;
    }

    // Moves to the next level (4 wraps to 1), saves it and writes its name in text.
    public int setLevelButtonText(Text text)
    {
        level = level + 1;

        if (level > 4)
            level = 1;

        PlayerPrefs.SetInt(ConstVars.kLevelPlayed, level);
        text.text = getLevelName(level);
        return level;
    }

    public void ResetGameStateProperties()
    {
        score = 0;
        scoreMultiplier = 1;
        totalCombo = 0;
        comboStreak = 0;
        gameOver = false;
        isGameplay = false;
        tutoState = 0;
        tutoStateComboCounter = 0;
        tutoStateTwoCombo = false;
        tutoButtonPressed = false;
        RemoveGarbageFromList();
    }

    public void RemoveGarbageFromList()
    {
        // Every swipeable item is also in garbageItemsHolder.
        foreach (GarbageItem item in garbageItemsHolder)
        {
            if (item)
            {
                item.removeBubblesFromGarbage();
                Destroy(item.gameObject);
            }
        }

        garbageItemsHolder.Clear();
        swipeGarbageItems.Clear();
    }

    // The dino throws a copy of prefab: its throw clip's events start the item's arc.
    private GarbageItem throwGarbage(GarbageItem prefab)
    {
        DinoController dino = GameObject.Find("Dino").GetComponent<DinoController>();
        GarbageItem item = Instantiate(prefab, dino.getDinoGarbagePosition(), Quaternion.identity);
        item.setCoinTag();
        item.createGarbageBubble();

        dino.garbage = item;
        dino.PlayThrowAmnimation();

        swipeGarbageItems.Add(item);
        garbageItemsHolder.Add(item);
        return item;
    }

    private string getLevelName(int level)
    {
        switch (level)
        {
            case 1:
                return LocalizationManager.instance.GetLocalizedValue("basic_level");

            case 2:
                return LocalizationManager.instance.GetLocalizedValue("pro_level");

            case 3:
                return LocalizationManager.instance.GetLocalizedValue("master_level");

            default:
                return LocalizationManager.instance.GetLocalizedValue("easy_level");
        }
    }
}
