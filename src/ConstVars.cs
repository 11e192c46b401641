/*
 * Holds the game's tuning values and storage key names in one place: per-level scroll speeds, arc
 * speeds and garbage spawn intervals, the per-step increments, the unlock score thresholds, fixed
 * y positions, tutorial speeds and the PlayerPrefs key strings that the other classes read and
 * write. The only computed values are four level-2 positions, which scaleRatio shrinks on tall
 * screens.
 */
using UnityEngine;

public class ConstVars
{
     public const int minimumRetryScore      = 10;
    //Level 4
    public const float kLevel4Speed        = -0.5f;

    //Level 1
    public const float kLevel1Speed        = -1.0f;
    //Level 2
    public const float kLevel2Speed        = -1.3f;
    //Level 3
    public const float kLevel3Speed        = -1.6f;

    /**************Arc Speed**************/
    public const float kArcSpeed1        = 0.6f; 
    public const float kArcSpeed2        = 0.40f;
    public const float kArcSpeed3        = 0.35f;
    public const float kArcSpeed4        = 0.6f; 


    /*********** GARBAGE SPAWN TIME************/
    public const float kGarabageTime1    = 1.4f;
    public const float kGarabageTime2    = 1.1f;
    public const float kGarabageTime3    = 0.9f;
    public const float kGarabageTime4    = 2.7f;

    //Level 1
    public const float kLevel1SpawnSpeed = 1.0f;
    //Level 2
    public const float kLevel2SpawnSpeed = 0.5f;
    //Level 3
    public const float kLevel3SpawnSpeed = 0.5f;


    //INCREASE AND DECREASE CONSTANTS
    public static float scaleRatio()
    {
        // Screens narrower than 1:2 get 0.85. A 1080 by 2340 portrait screen gives about 0.46 and
        // is scaled down, while 1080 by 1920 gives 0.5625 and keeps 1.
        float screenRatio = (float)Screen.width / (float)Screen.height;
        if (screenRatio < 0.5f)
        {
            return 0.85f;
        }
        else
        {
            return 1;
        }

    }
    //LEVEL EXTRA POSITIONS
    public static float klvl2Position1   = -2f  * ConstVars.scaleRatio();
    /// <summary>
    /// These static fields are evaluated once, when the class is first initialised, so they use the
    /// screen size at that moment. On a tall screen -3.5 becomes -2.975.
    /// </summary>
    public static float klvl2Position2   =  2f  * ConstVars.scaleRatio();
    public static float klvl2Position3   = -3.5f * ConstVars.scaleRatio();
    public static float klvl2Position4   =  3.5f* ConstVars.scaleRatio();

    /// <summary>
    /// The speed increment has the same negative sign as the level speeds. A spawn-time decrement
    /// of zero leaves spawn intervals unchanged.
    /// </summary>
    public const float kSpeedIncrement        = -0.0125f;
    public const float kArcIncrement          = 0.002f;
    public const float kGarbageTimeSpawnDecrement =0f;


    //LEVEL PLAYED
    public const int kLevel1Lock         =  50;
    public const int kLevel2Lock         =  100;
    public const int kLevel3Lock         =  100;

    public const float yPos               = -4.7f;
    public const float yPosBehind         = -4.4f;

    //KEYS
    public const string kmaxScoreKey       = "maxScoreKey";
    /// <summary>
    /// These strings are PlayerPrefs keys, so renaming one leaves values saved under the old name
    /// unread. kAchievementKey is used as a prefix, with a costume id appended.
    /// </summary>
    public const string kLevelPlayed       = "levelPlayed";
    public const string kLevel2Unlocked    = "level2Unlocked";
    public const string kLevel3Unlocked    = "level3Unlocked";
    public const string tutoKey            = "isTutoEnabled";
    public const string ownedCoinsKey      = "ownedCoins";
    public const string dailyRewardDate    = "dailyRewardDate";
    public const string kSoundPreference      = "soundPreference";
    public const string kVibratePreference    = "vibratePreference";
    public const string kAchievementKey       = "achievementKey";
	public const string kConsecutiveDays      = "consecutiveDays";
    public const string kIAPAds               = "IAPAds";
    public const string kNumberOfPlays        = "NumberOfPlays";
    public const string kNumberOfPlaysAds     = "NumberOfPlaysAds";
    public const string kRatePopupDismiss     = "RatePopupDismiss";

    //TUTORIAL
    public const float kTutoNormalSpeed      = 0.75f;
    public const float kTutoSpeedUp          = 3.5f;

}
