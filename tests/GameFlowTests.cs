/*
 * Drives the game end to end through the Play harness and checks what it prints and shows. Each
 * test opens a fresh install, sends typed commands such as press, wait, swipe, drag and tilt, and
 * reads two texts: Take returns the log printed since the last call, and Screen returns a dump of
 * the current scene. The private helpers script common moves: starting a round, losing it, scoring
 * a same-colour pair and reaching a coin piece. Tests also read PlayerPrefs and
 * GameManagerSingleton state directly. Because the engine, prefs, time scale and console are
 * process-wide, each test wraps its Play in using so Dispose restores the console and deletes the
 * install folder.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests
{
    /// <summary>
    /// Returns the newest active object whose name matches exactly or with the "(Clone)" suffix
    /// Unity adds to instantiated prefabs. LastOrDefault picks the latest one when a popup has been
    /// spawned more than once, and the result is null when none is active.
    /// </summary>
    static GameObject Obj(string name) => Engine.SceneObjects.LastOrDefault(g => (g.name == name || g.name == name + "(Clone)") && g.activeInHierarchy);
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key that was never set, so assertions such as
    /// level2Unlocked being 0 hold on a fresh install without any write.
    /// </summary>
    static int Pref(string key) => PlayerPrefs.GetInt(key);
    /// <summary>
    /// Counts printed lines that equal the given text exactly. Multiline makes ^ and $ match at
    /// each line, \r? allows Windows line ends, and Escape keeps characters like parentheses
    /// literal. For example, "vibrate" counts lines reading only vibrate and ignores longer lines
    /// that contain the word.
    /// </summary>
    static int Lines(string s, string line) => Regex.Matches(s, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;
    /// <summary>
    /// Fails the test if any printed line starts with "exception:", so flows that finish can also
    /// assert that nothing threw on the way.
    /// </summary>
    static void Clean(string s) => Assert.DoesNotMatch("(?m)^exception:", s);
    /// <summary>
    /// Toggle buttons show their state only through their sprite, so the sprite name (for example
    /// SoundOff) stands in for the button's on/off state.
    /// </summary>
    static string Look(Button b) => b.GetComponent<Image>().sprite.name;

    static Play Round(int level = 1, params (string, object)[] prefs)
    {
        // AfterTutorial writes the prefs before the game starts, so values such as NumberOfPlays
        // or unlocked levels are in place when the menu reads them.
        Play p = Play.AfterTutorial(level, prefs);
        // Pressing play on the menu starts gameplay, so every caller receives a round already
        // running on the chosen level.
        p.Do("press Background playButtonPressed");
        return p;
    }

    /// <summary>Lets the pieces fall in the middle until the round ends.</summary>
    static string Lose(Play p)
    {
        // Steps 0.1 s of game time at most 300 times, about 30 s, and stops early once gameOver is
        // set. The assertion after the loop makes a round that never ends fail instead of hang.
        // The returned log holds everything since the last Take, including the vibrate and
        // leaderboard lines printed on the loss.
        for (int i = 0; i < 300 && !Play.Game.gameOver; i++) p.Do("wait 0.1");
        Assert.True(Play.Game.gameOver);
        return p.Take();
    }

    /// <summary>Sorts pieces until the next two share a colour, then swipes both into their can and drops them together.</summary>
    static int Combo(Play p)
    {
        // Tries at most 40 pieces. Each miss sorts one piece away, so the next pair can be
        // checked.
        for (int n = 0; n < 40; n++)
        {
            // Waits until the front piece has left the arc and is falling in the middle column.
            GarbageItem a = p.NextPiece();
            while (Play.Game.garbageItemsHolder.Count < 2) Engine.Frame();
            GarbageItem b = Play.Game.garbageItemsHolder[1];
            // The pieces differ in colour, so the front piece is sorted normally. The loop then
            // retries with the next one as the front.
            if (b.tag != a.tag) { p.Sort(1); continue; }
            // Turns the cans at most three times, until a can of this colour is near the centre,
            // which FrontCan treats as |x| < 3.
            for (int t = 0; Play.FrontCan(a.tag) == null && t < 3; t++) p.Do("swipe cans right");
            // A can left of centre needs a left swipe and one right of it a right swipe. The same
            // side is reused for both pieces.
            string side = Play.FrontCan(a.tag).transform.position.x < 0 ? "swipe left" : "swipe right";
            p.Do(side);
            while (b.transform.position.y >= 2.6f) Engine.Frame();
            // Score is read after the first piece is thrown but before the drop, so the difference
            // counts only what the pair earns when they land together.
            int before = Play.Game.score;
            p.Do(side, "wait 0.2", "swipe down", "wait 0.4");
            return Play.Game.score - before;
        }
        // Reached only when 40 pieces never gave two of one colour in a row. The return after it
        // just satisfies the compiler.
        Assert.Fail("no two pieces of one colour in a row");
        return 0;
    }

    static void SortUntilCoin(Play p)
    {
        // Sorts up to 60 pieces, one at a time, until the front piece carries the coin secondTag.
        // Each check can wait up to 6 s of frames through NextPiece.
        for (int n = 0; n < 60 && p.NextPiece().secondTag != "coin"; n++) p.Sort(1);
        Assert.Equal("coin", p.NextPiece().secondTag);
    }

    // 2. Main menu

    [Fact]
    public void MenuShowsCoinsAndFromHundredCoinsTheFreeTagAndCoinPopup()
    {
        // Exactly 100 coins is the edge where the gift becomes free and the coin popup appears.
        // The 99-coin run below checks that neither shows one coin short.
        using (Play play = Play.AfterTutorial(1, ("ownedCoins", 100)))
        {
            string s = play.Screen();
            Assert.Contains("CoinNumber \"100\"", s);
            Assert.Contains("[Free]", s);
            Assert.Contains("CoinPopupText \"Collect coins to open the gift dumpster!\"", s);
            Assert.DoesNotContain("RatePopup", s);
            // The popup's open button leads to the gift screen, which shows the same coin count,
            // and the popup closes.
            s = play.Do("press CoinPopup openButtonPressed").Screen();
            Assert.Contains("GiftCoinNumber \"100\"", s);
            Assert.DoesNotContain("CoinPopup", s);
            Clean(play.Take());
        }
        using (Play play = Play.AfterTutorial(1, ("ownedCoins", 99)))
        {
            string s = play.Screen();
            Assert.Contains("CoinNumber \"99\"", s);
            Assert.DoesNotContain("[Free]", s);
            Assert.DoesNotContain("CoinPopup", s);
        }
    }

    [Fact]
    public void ThirdPlayGivesTheWelcomeBonusOnce()
    {
        // With NumberOfPlays preset to 2, the retry after the loss counts as the third play, which
        // is when the welcome bonus of 100 coins is granted.
        using (Play play = Round(1, ("NumberOfPlays", 2)))
        {
            Assert.DoesNotContain("DailyPopup", play.Screen());
            Lose(play);
            play.Do("wait 1.5", "press GameOver OnRetryClick", "wait 1");
            Assert.Equal(3, Pref("NumberOfPlays"));
            string s = play.Screen();
            Assert.Contains("DailyPopup(Clone): Title \"Welcome bonus!\" | MoneyText \"100\"", s);
            Assert.Contains("CoinNumber \"100\"", s);
            Assert.Contains("[Free]", s);
            Assert.Equal(100, Pref("ownedCoins"));
            s = play.Do("press DailyPopup backButtonPressed").Screen();
            Assert.DoesNotContain("DailyPopup", s);
            Assert.Contains("CoinPopup(Clone)", s);
            // A restart must not count another play or repeat the bonus popup, and the granted
            // coins must remain.
            play.Start();
            Assert.Equal(3, Pref("NumberOfPlays"));
            s = play.Screen();
            Assert.DoesNotContain("DailyPopup", s);
            Assert.Contains("CoinNumber \"100\"", s);
            Clean(play.Take());
        }
    }

    [Fact]
    public void RatePopupComesOnceProIsUnlocked()
    {
        // Unlocking Pro makes the rate popup appear on the next start. The dismiss flag is already
        // written when it shows, which is why the restart below no longer shows it.
        using (Play play = Play.AfterTutorial(1, ("level2Unlocked", 1)))
        {
            Assert.Contains("RatePopup(Clone): Message \"Do you like the game? Please rate it!\" | Button \"Rate\"", play.Screen());
            Assert.Equal(1, Pref("RatePopupDismiss"));
            play.Do("press RatePopup useButtonPressed");
            Assert.Contains("open url: https://play.google.com/store/apps/details?id=", play.Take());
            Assert.DoesNotContain("RatePopup", play.Screen());
            play.Start();
            Assert.DoesNotContain("RatePopup", play.Screen());
        }
    }

    [Fact]
    public void BannerShowsWithoutNoAdsAndEveryFifthPlayARewardedVideo()
    {
        // Built without starting so the prefs below are written before startup. NumberOfPlaysAds
        // at 4 makes this play the fifth, the one that triggers a rewarded video.
        using (Play play = new Play(start: false))
        {
            Play.Prefs("isTutoEnabled", 0);
            Play.Prefs("NumberOfPlaysAds", 4);
            string start = play.Start().Take();
            Assert.Contains("banner: shown", start);
            Assert.DoesNotContain("ad: rewarded", start);
            play.Do("press Background playButtonPressed");
            // The counter is raised when play is pressed, not when the round ends.
            Assert.Equal(5, Pref("NumberOfPlaysAds"));
            Lose(play);
            play.Do("wait 1.5", "press GameOver OnRetryClick", "wait 1");
            // After the video the counter goes back to 0. Time scale is 1 and no PauseHold
            // appears, because this video does not lead into a continue.
            Assert.Contains("ad: rewarded video \"rewardedVideo\" played to the end", play.Take());
            Assert.Equal(0, Pref("NumberOfPlaysAds"));
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("PauseHold", play.Screen());
        }
        // IAPAds set to 1 marks no-ads as bought, so no banner is shown and the buy button is
        // gone.
        using (Play play = Play.AfterTutorial(1, ("IAPAds", 1)))
        {
            Assert.DoesNotContain("banner: shown", play.Take());
            Assert.DoesNotContain("NoAdsButton", play.Screen());
        }
    }

    [Fact]
    public void TiltDriftsTheMenuButtons()
    {
        using (Play play = Play.AfterTutorial())
        {
            Transform button = Obj("MainMenu").GetComponent<MainMenu>().playButton.transform;
            // Without a tilt the button must stay at x after half a second. A positive tilt of 0.5
            // must then move it right.
            float x = button.position.x;
            play.Do("wait 0.5");
            Assert.Equal(x, button.position.x);
            play.Do("tilt 0.5", "wait 0.5");
            Assert.True(button.position.x > x);
        }
    }

    [Fact]
    public void DraggingTheGarbageOntoAButtonOpensIt()
    {
        using (Play play = Play.AfterTutorial())
        {
            Transform garbage = Obj("DragGarbage").transform;
            // After the garbage is dragged onto a button it must be back at this position, while
            // the button's screen opens.
            Vector3 home = garbage.position;
            Assert.Contains("GiftScreen(Clone): Title \"Gift\"", play.Do("drag GiftButton").Screen());
            Assert.Equal(home, garbage.position);
            play.Do("press GiftScreen backButtonPressed", "wait 0.1");
            Assert.Contains("OutfitMenu(Clone): Title \"Costumes\"", play.Do("drag OutfitButton").Screen());
            play.Do("press Background storeButtonPressed", "wait 0.1", "drag PlayButton");
            // Dropping the garbage on the play button starts a Basic round like pressing it. The 2
            // s wait lets the HUD and the first piece appear.
            Assert.Contains("analytics: gameplayBasic", play.Take());
            string s = play.Do("wait 2").Screen();
            Assert.Contains("HUD: Score \"0\"", s);
            Assert.Contains("garbage: ", s);
            Assert.DoesNotContain("PlayButton", s);
            Clean(play.Take());
        }
    }

    [Fact]
    public void MenuButtonsPlayTheTutorialVideoTryToBuyNoAdsAndShowTheLeaderboard()
    {
        using (Play play = Play.AfterTutorial())
        {
            // Clears the startup log so the following checks see only output from these button
            // presses.
            play.Take();
            play.Do("press MainMenu tutoVideoButtonPressed", "wait 0.1");
            Assert.Contains("video: TutorialVideo(Clone) playing", play.Take());
            // The test store never completes the no-ads purchase, so IAPAds stays 0 and the banner
            // is not removed.
            play.Do("press MainMenu NoAdsButtonPressed", "wait 0.1");
            string s = play.Take();
            Assert.Contains("store: purchase of noads not paid", s);
            Assert.DoesNotContain("banner: removed", s);
            Assert.Equal(0, Pref("IAPAds"));
            play.Do("press MainMenu LeaderboardButtonPressed");
            Assert.Matches("(?m)^leaderboard: ", play.Take());
        }
    }

    // 4. Game over

    [Fact]
    public void GameOverKeepsBestsAndTotalThenRecycleAndANewBest()
    {
        // maxScoreKey1 holds the best score on level 1, and maxScoreKey grows by each round's
        // score. With best 1 and total 5, a round of 0 changes neither.
        using (Play play = Round(1, ("maxScoreKey1", 1), ("maxScoreKey", 5)))
        {
            string s = Lose(play);
            // A final loss prints three vibrate lines.
            Assert.Equal(3, Lines(s, "vibrate"));
            Assert.Contains("games: score 0 reported to leaderboard_basic", s);
            s = play.Do("wait 1.5").Screen();
            Assert.Contains("BestScoreText \"Best: 1\" | GameOverText \"Game over\" | RetryText \"Tap to recycle again\"", s);
            Assert.DoesNotContain("NewText", s);
            Assert.DoesNotContain("confetti", s);
            Assert.Matches("garbage rain: \\d+ pieces", s);
            Assert.Equal(1, Pref("maxScoreKey1"));
            Assert.Equal(5, Pref("maxScoreKey"));
            // Retry reloads MenuScreen, which clears score, pieces and game-over texts.
            play.Do("press GameOver OnRetryClick", "wait 0.5");
            Assert.Contains("scene: MenuScreen", play.Take());
            s = play.Screen();
            Assert.Equal(0, Play.Game.score);
            Assert.DoesNotContain("garbage", s);
            Assert.DoesNotContain("Game over", s);
            Assert.Contains("PlayButton \"Play\"", s);
            play.Do("press MainMenu LeaderboardButtonPressed");
            Assert.Matches("(?m)^leaderboard: leaderboard_basic \\d+", play.Take());
            play.Do("press Background playButtonPressed");
            Assert.Contains("HUD: Score \"0\"", play.Screen());
            // Two pieces give 2 points, which beats the best of 1. The best becomes 2 and the
            // total becomes 5 + 2 = 7.
            play.Sort(2);
            s = Lose(play);
            Assert.Contains("games: score 2 reported to leaderboard_basic", s);
            s = play.Do("wait 1.5").Screen();
            Assert.Contains("NewText \"New best!\"", s);
            Assert.Contains("confetti", s);
            Assert.DoesNotContain("Best: ", s);
            Assert.Equal(2, Pref("maxScoreKey1"));
            Assert.Equal(7, Pref("maxScoreKey"));
            Clean(play.Take());
        }
    }

    [Fact]
    public void EasyGameOverKeepsItsBestButReportsNoLeaderboardScore()
    {
        // Level 4 is Easy. Its best is saved under maxScoreKey4, but no score is reported to a
        // leaderboard.
        using (Play play = Round(4))
        {
            play.Sort(1);
            string s = Lose(play);
            Assert.DoesNotContain("games: score", s);
            Assert.Contains("analytics: gameplayFinalScore 1 on Easy", s);
            Assert.Equal(1, Pref("maxScoreKey4"));
        }
    }

    // 5. Continue

    [Fact]
    public void ContinueByRewardedVideoResumesTheRoundAfterTheHold()
    {
        using (Play play = Round())
        {
            // After scoring 11 points the first loss offers a continue with a 5-second timer
            // instead of ending the round. No vibration happens at that point.
            play.Sort(11);
            int score = Play.Game.score;
            string s = Lose(play);
            Assert.DoesNotContain("vibrate", s);
            s = play.Do("wait 0.1").Screen();
            Assert.Contains("Timer \"5\" | ContinueButton \"Continue\"", s);
            Assert.DoesNotContain("GameOverText", s);
            // The rewarded video clears gameOver and shows a PauseHold countdown with time
            // stopped. Four seconds later play resumes at time scale 1 with the score unchanged.
            play.Do("press GameOver showRewardedVideo");
            Assert.Contains("ad: rewarded video \"rewardedVideo\" played to the end", play.Take());
            Assert.False(Play.Game.gameOver);
            s = play.Screen();
            Assert.Matches("PauseHold\\(Clone\\): Countdown \"[1-4]\"", s);
            Assert.DoesNotContain("GameOver:", s);
            Assert.Equal(0f, Time.timeScale);
            play.Do("wait 4");
            Assert.Equal(1f, Time.timeScale);
            s = play.Screen();
            Assert.DoesNotContain("PauseHold", s);
            Assert.Contains("garbage: ", s);
            Assert.Contains("Score \"" + score + "\"", s);
            // A second loss in the same round is final. It gives the usual three vibrations and
            // the game-over text.
            s = Lose(play);
            Assert.Equal(3, Lines(s, "vibrate"));
            Assert.Contains("GameOverText \"Game over\"", play.Do("wait 1.5").Screen());
            Clean(play.Take());
        }
    }

    [Fact]
    public void ContinueCountdownRunsOutIntoTheGameOverText()
    {
        using (Play play = Round())
        {
            play.Sort(11);
            // Waiting 5 s lets the offer timer count down to 0. The further 1.5 s then brings the
            // final loss.
            string s = Lose(play) + play.Do("wait 5").Take();
            Assert.DoesNotContain("vibrate", s);
            Assert.Contains("Timer \"0\" | ContinueButton \"Continue\"", play.Screen());
            s += play.Do("wait 1.5").Take();
            // Six countdown sounds are expected, one for each timer value from 5 down to 0. The
            // three vibrations come only when the offer runs out.
            Assert.Equal(6, Lines(s, "sound: CountDownSound"));
            Assert.Equal(3, Lines(s, "vibrate"));
            s = play.Do("wait 1.5").Screen();
            Assert.Contains("GameOverText \"Game over\"", s);
            Assert.DoesNotContain("ContinueButton", s);
        }
    }

    // 6. Levels

    [Fact]
    public void EachLevelHasItsCansAndSpeed()
    {
        // Each tuple holds a level, its expected gameSpeed and the can order. Pro and Master put a
        // blue can last where Basic and Easy repeat yellow, and Easy falls slowest at -0.5.
        var levels = new[] { (1, -1f, "yellow (behind), green, red, yellow (behind)"), (2, -1.3f, "yellow (behind), green, red, blue (behind)"),
            (3, -1.6f, "yellow (behind), green, red, blue (behind)"), (4, -0.5f, "yellow (behind), green, red, yellow (behind)") };
        foreach (var (level, speed, cans) in levels)
            using (Play play = Round(level, ("level2Unlocked", 1), ("level3Unlocked", 1)))
            {
                Assert.Equal(level, Play.Game.level);
                Assert.Equal(speed, Play.Game.gameSpeed);
                Assert.Contains("cans, left to right: " + cans, play.Screen());
            }
    }

    [Fact]
    public void HundredPointsUnlockTheNextLevelAndItsPopupButtonPicksIt()
    {
        using (Play play = Round(1, ("IAPAds", 1)))
        {
            play.Do("wait 1");
            // The score is set directly to the 100-point threshold instead of playing up to it.
            Play.Game.score = 100;
            Lose(play);
            string s = play.Do("wait 1.5").Screen();
            Assert.Equal(1, Pref("level2Unlocked"));
            Assert.Contains("RewardPopup(Clone): Title \"New level unlocked!\" | LevelButton \"Pro\"", s);
            Assert.Contains("GameOverLevelButton \"Basic\"", s);
            // The popup's level button switches the game-over level to Pro and saves levelPlayed
            // 2, so the next round runs on Pro.
            s = play.Do("press RewardPopup levelButtonPressed", "wait 0.1").Screen();
            Assert.DoesNotContain("New level unlocked!", s);
            Assert.Contains("GameOverLevelButton \"Pro\"", s);
            Assert.Equal(2, Pref("levelPlayed"));
            play.Do("press GameOver OnRetryClick", "wait 0.5", "press Background playButtonPressed");
            Assert.Equal(-1.3f, Play.Game.gameSpeed);
            Assert.Contains("blue (behind)", play.Screen());
            // 100 points on Pro unlocks Master the same way.
            Play.Game.score = 100;
            Lose(play);
            Assert.Contains("RewardPopup(Clone): Title \"New level unlocked!\" | LevelButton \"Master\"", play.Do("wait 1.5").Screen());
            Assert.Equal(1, Pref("level3Unlocked"));
            Clean(play.Take());
        }
    }

    [Fact]
    public void LevelArrowsCycleOneToFourAndShowTheLockedText()
    {
        using (Play play = Play.AfterTutorial())
        {
            play.Do("press Background optionsButtonPressed");
            // Starting from Basic, the right arrow steps Pro, Master, Easy, Basic. Locked levels
            // show what unlocks them, and unlocked ones show "Difficulty".
            string[] names = { "Pro", "Master", "Easy", "Basic" };
            string[] notes = { "Score 100 on Basic", "Score 100 on Pro", "Difficulty", "Difficulty" };
            for (int i = 0; i < 4; i++)
            {
                string s = play.Do("press OptionsMenu rightArrowPressed").Screen();
                Assert.Contains("LevelButton \"" + names[i] + "\"", s);
                Assert.Contains("DifficultyText \"" + notes[i] + "\"", s);
                // levelPlayed follows the arrow even for locked levels and wraps after 4. At i =
                // 3, i + 2 = 5 > 4 gives 1.
                Assert.Equal(i + 2 > 4 ? 1 : i + 2, Pref("levelPlayed"));
            }
            // Left from Basic wraps to Easy.
            play.Do("press OptionsMenu leftArrowPressed");
            Assert.Contains("LevelButton \"Easy\"", play.Screen());
            Assert.Equal(4, Pref("levelPlayed"));
            // Right returns to Basic before the round starts, so the game-over arrows below start
            // from Basic.
            play.Do("press OptionsMenu rightArrowPressed", "press OptionsMenu backButtonPressed", "press Background playButtonPressed");
            Lose(play);
            play.Do("wait 1.5", "press GameOver leftArrowPressed");
            Assert.Contains("GameOverLevelButton \"Easy\"", play.Screen());
            // The game-over arrows cycle in the same order with the same locked texts and end on
            // Easy, leaving levelPlayed at 4.
            for (int i = 0; i < 4; i++)
            {
                string s = play.Do("press GameOver rightArrowPressed").Screen();
                Assert.Contains("GameOverLevelButton \"" + new[] { "Basic", "Pro", "Master", "Easy" }[i] + "\"", s);
                Assert.Contains("LevelLockedText \"" + new[] { "Difficulty", "Score 100 on Basic", "Score 100 on Pro", "Difficulty" }[i] + "\"", s);
            }
            Assert.Equal(4, Pref("levelPlayed"));
        }
    }

    // 7. Tutorial

    [Fact]
    public void TutorialGuidesTheFirstPlayOnceThenNormalPlay()
    {
        // A Play with default arguments is a fresh install with the tutorial still enabled, so
        // play first shows the difficulty choice.
        using (Play play = new Play())
        {
            play.Do("press Background playButtonPressed", "wait 3");
            Assert.Contains("DifficultySelection(Clone): Title \"Difficulty\"", play.Screen());
            play.Do("press DifficultySelection levelButtonPressed", "wait 3");
            Assert.Equal(1, Pref("levelPlayed"));
            string s = play.Screen();
            Assert.Contains("TutoText \"SWIPE LEFT to throw the garbage into the green can!\"", s);
            Assert.Contains("[HandTuto]", s);
            Assert.DoesNotContain("DifficultySelection", s);
            Assert.Contains("garbage: GarbageType1 at", s);
            Assert.Contains("TutoText \"TAP to drop the garbage faster!\"", play.Do("swipe left", "wait 0.3").Screen());
            s = play.Do("swipe down", "wait 1").Screen();
            Assert.Contains("TutoText \"SWIPE RIGHT to throw the garbage into the red can!\" | Score \"1\"", s);
            // The waits give the scripted pieces time to arrive. The combo step below takes the
            // score from 1 to 6.
            play.Do("wait 6");
            Assert.Contains("TutoText \"Same colour in a row? Swipe them all for a COMBO!\"", play.Do("swipe right", "wait 2.5").Screen());
            Assert.Contains("TutoText \"TAP to drop the garbage faster!\"", play.Do("swipe right", "wait 0.5").Screen());
            s = play.Do("swipe down", "wait 1").Screen();
            Assert.Contains("TutoText \"SWIPE the cans at the bottom RIGHT to turn them!\"", s);
            Assert.Contains("Score \"6\"", s);
            play.Do("wait 2");
            // The can swipe brings yellow to the front for the last tutorial piece. The tutorial
            // then ends and clears isTutoEnabled.
            s = play.Do("swipe cans right", "wait 0.3").Screen();
            Assert.Contains("TutoText \"Now SWIPE LEFT into the yellow can!\"", s);
            Assert.Contains("cans, left to right: yellow (behind), yellow, green, red (behind)", s);
            s = play.Do("swipe left", "wait 0.3", "swipe down", "wait 1").Screen();
            Assert.Contains("TutoText \"READY?\" | Score \"7\"", s);
            Assert.Equal(0, Pref("isTutoEnabled"));
            Assert.DoesNotContain("garbage:", s);
            // After the 4 s READY phase, normal play runs at Basic's speed of -1, checked to two
            // decimals.
            s = play.Do("wait 4").Screen();
            Assert.DoesNotContain("TutoText", s);
            Assert.Contains("garbage: ", s);
            Assert.Equal(-1f, Play.Game.gameSpeed, 2);
            Clean(play.Take());
            // On a restart the saved flag skips both the difficulty choice and the tutorial.
            string restart = play.Start().Take();
            s = play.Do("press Background playButtonPressed", "wait 3").Screen();
            Assert.DoesNotContain("DifficultySelection", s);
            Assert.DoesNotContain("TutoText", s);
            Assert.Contains("garbage: ", s);
            Assert.DoesNotContain("video: TutorialVideo", restart);
        }
    }

    [Fact]
    public void TutorialArrowPicksEasy()
    {
        using (Play play = new Play())
        {
            // The arrow swaps the level button to its Easy sprite. Choosing it selects level 4,
            // and the tutorial still runs.
            play.Do("press Background playButtonPressed", "wait 3", "press DifficultySelection arrowPressed");
            Assert.Equal("EasyButton", Look(Obj("DifficultySelection").GetComponent<FirstDifficultySelection>().levelButton));
            play.Do("press DifficultySelection levelButtonPressed", "wait 3");
            Assert.Equal(4, Pref("levelPlayed"));
            Assert.Equal(4, Play.Game.level);
            string s = play.Screen();
            Assert.DoesNotContain("DifficultySelection", s);
            Assert.Contains("TutoText \"SWIPE LEFT to throw the garbage into the green can!\"", s);
        }
    }

    // 8. Pause

    [Fact]
    public void PauseStopsTimeAndResumeGoesOnAfterTheCountdown()
    {
        using (Play play = Round())
        {
            // The piece is taken before pausing so its height can be compared while paused, during
            // the resume countdown and after it.
            GarbageItem piece = play.NextPiece();
            play.Do("press HUD onPauseButtonPressed");
            string s = play.Screen();
            Assert.Contains("PauseScreen(Clone): Title \"Paused\" | ResumeButton \"Resume\" | MainMenuButton \"Main menu\"", s);
            Assert.Equal(0f, Time.timeScale);
            float y = piece.transform.position.y;
            play.Do("wait 2");
            Assert.Equal(y, piece.transform.position.y);
            play.Do("press PauseScreen OnPuasePressed", "wait 0.5");
            s = play.Screen();
            Assert.DoesNotContain("PauseScreen", s);
            Assert.Matches("PauseHold\\(Clone\\): Countdown \"[1-3]\"", s);
            Assert.Equal(y, piece.transform.position.y);
            play.Do("wait 3.5");
            Assert.DoesNotContain("PauseHold", play.Screen());
            Assert.Equal(1f, Time.timeScale);
            // Only after the countdown ends does time run again and the piece move down.
            Assert.True(piece.transform.position.y < y);
            Clean(play.Take());
        }
    }

    [Fact]
    public void BackgroundPausesAndBackToTheMenuReloadsTheScene()
    {
        using (Play play = Round())
        {
            play.Sort(1);
            // Sending the app to the background and back opens the pause screen with time stopped.
            play.Do("background", "wait 0.5", "foreground", "wait 0.5");
            Assert.Contains("PauseScreen(Clone)", play.Screen());
            Assert.Equal(0f, Time.timeScale);
            // Going back to the main menu reloads MenuScreen and resets time scale and score.
            play.Do("press PauseScreen onBackToMainMenu", "wait 0.5");
            Assert.Contains("scene: MenuScreen", play.Take());
            string s = play.Screen();
            Assert.Contains("PlayButton \"Play\"", s);
            Assert.DoesNotContain("PauseScreen", s);
            Assert.DoesNotContain("garbage", s);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, Play.Game.score);
        }
    }

    // 9. Options

    [Fact]
    public void OptionsKeepSoundAndVibrationOffAcrossARestart()
    {
        using (Play play = Play.AfterTutorial())
        {
            // In these prefs 1 means off. The sound toggle stops the music at once.
            play.Do("press Background optionsButtonPressed", "press OptionsMenu SoundButtonPressed", "press OptionsMenu VibrationButtonPressed");
            Assert.Contains("sound stopped: GameplayMusic", play.Take());
            Assert.Equal(1, Pref("soundPreference"));
            Assert.Equal(1, Pref("vibratePreference"));
            play.Do("press OptionsMenu backButtonPressed", "wait 0.1", "press Background optionsButtonPressed");
            OptionsMenu menu = Obj("OptionsMenu").GetComponent<OptionsMenu>();
            Assert.Equal("SoundOff", Look(menu.soundButton));
            Assert.Equal("VibrationOff", Look(menu.vibrationButton));
            // After a restart both toggles still read off. Nothing is played or vibrated at
            // startup or through a whole lost round.
            play.Start();
            Assert.DoesNotMatch("(?m)^sound", play.Take());
            play.Do("press Background optionsButtonPressed");
            menu = Obj("OptionsMenu").GetComponent<OptionsMenu>();
            Assert.Equal("SoundOff", Look(menu.soundButton));
            Assert.Equal("VibrationOff", Look(menu.vibrationButton));
            play.Do("press OptionsMenu backButtonPressed", "press Background playButtonPressed");
            string s = Lose(play) + play.Do("wait 1.5").Take();
            Assert.DoesNotContain("vibrate", s);
            Assert.DoesNotMatch("(?m)^sound", s);
            Assert.Contains("GameOverText \"Game over\"", play.Screen());
        }
    }

    [Fact]
    public void OptionsOpenAboutLearnMoreGamesLinksRestoreAndNoAds()
    {
        using (Play play = Play.AfterTutorial())
        {
            // The about page replaces the options menu. Its title must end in 1.0, and its contact
            // button opens a mail link.
            play.Do("press Background optionsButtonPressed", "press OptionsMenu OnAboutPressed");
            string s = play.Screen();
            Assert.Matches("AboutMenu\\(Clone\\): AppTitle \"[^\"]* 1\\.0\" \\| Contact \"Contact us\"", s);
            Assert.DoesNotContain("OptionsMenu", s);
            play.Do("press AboutMenu onEmailPressed");
            Assert.Contains("open url: mailto:hello@studio.example?subject=&body=", play.Take());
            Assert.Contains("OptionsMenu(Clone): Title \"Options\"", play.Do("press AboutMenu onBackButtonPressed", "wait 0.1").Screen());
            play.Do("press OptionsMenu OnLearnButtonPressed");
            s = play.Screen();
            Assert.Contains("Text1 \"Every kind of garbage has its own can.\"", s);
            Assert.DoesNotContain("OptionsMenu", s);
            Assert.Contains("Text2 \"Match the colour", play.Do("press LearnMenu rightArrowPressed").Screen());
            Assert.Contains("GarbageText \"Organic: ", play.Do("press LearnMenu rightArrowPressed").Screen());
            // Three lefts from the third learn page must show the plastic text.
            play.Do("press LearnMenu leftArrowPressed", "press LearnMenu leftArrowPressed", "press LearnMenu leftArrowPressed");
            Assert.Contains("GarbageText \"Plastic: bottles, cans and packaging.\"", play.Screen());
            Assert.Contains("OptionsMenu(Clone)", play.Do("press LearnMenu backButtonPressed", "wait 0.1").Screen());
            play.Do("press OptionsMenu OnMoreGamesPressed");
            s = play.Screen();
            Assert.Contains("OtherGamesMenu(Clone): Title \"More games\"", s);
            Assert.DoesNotContain("OptionsMenu", s);
            Assert.Contains("OptionsMenu(Clone)", play.Do("press OtherGamesMenu backButtonPressed", "wait 0.1").Screen());
            play.Take();
            // The social buttons open links, restore fails off its platform, and no-ads stays
            // unbought.
            play.Do("press OptionsMenu OnFacebookPressed", "press OptionsMenu OnInstaPressed", "press OptionsMenu OnGetPurchasePressed", "press OptionsMenu OnAdsPressed");
            s = play.Take();
            Assert.Contains("open url: https://www.facebook.com/", s);
            Assert.Contains("open url: https://www.instagram.com/", s);
            Assert.Contains("log: RestorePurchases FAIL. Not supported on this platform", s);
            Assert.Contains("store: purchase of noads not paid", s);
            Assert.Equal(0, Pref("IAPAds"));
            play.Do("press OptionsMenu backButtonPressed", "wait 0.1");
            Assert.Contains("sound: BackButtonSound", play.Take());
            s = play.Screen();
            Assert.DoesNotContain("OptionsMenu", s);
            Assert.Contains("PlayButton \"Play\"", s);
            Clean(play.Take());
        }
    }

    // Rules

    [Fact]
    public void LevelUnlockThresholdsAtTheirEdges()
    {
        using (Play play = Play.AfterTutorial())
        {
            GameOverMenu menu = Obj("GameOver").GetComponent<GameOverMenu>();
            // Sets the score and then asks the game-over menu which level that score unlocks, 0
            // meaning none. Level 1 gives 0 at 99 and 2 at 100, writing level2Unlocked. At 150 it
            // gives 0, since Pro is already unlocked. Level 3 unlocks nothing even at 500. Easy
            // returns 1 at 50 on every call.
            int At(int level, int score) { Play.Game.score = score; return menu.getLevelUnlocked(level); }
            Assert.Equal(0, At(1, 99));
            Assert.Equal(0, Pref("level2Unlocked"));
            Assert.Equal(2, At(1, 100));
            Assert.Equal(1, Pref("level2Unlocked"));
            Assert.Equal(0, At(1, 150));
            Assert.Equal(0, At(2, 99));
            Assert.Equal(0, Pref("level3Unlocked"));
            Assert.Equal(3, At(2, 100));
            Assert.Equal(1, Pref("level3Unlocked"));
            Assert.Equal(0, At(2, 100));
            Assert.Equal(0, At(3, 500));
            Assert.Equal(0, At(4, 49));
            Assert.Equal(1, At(4, 50));
            Assert.Equal(1, At(4, 50));
        }
    }

    [Fact]
    public void ALockedLevelBlocksRetry()
    {
        // On a fresh install Pro and Master are locked, so retry does nothing on them. Only the
        // third arrow press, which lands on Easy, reloads the menu.
        using (Play play = Round())
        {
            Lose(play);
            play.Do("wait 1.5", "press GameOver rightArrowPressed", "press GameOver OnRetryClick", "wait 0.5");
            Assert.DoesNotContain("scene: MenuScreen", play.Take());
            Assert.Contains("LevelLockedText \"Score 100 on Basic\"", play.Screen());
            play.Do("press GameOver rightArrowPressed", "press GameOver OnRetryClick", "wait 0.5");
            Assert.DoesNotContain("scene: MenuScreen", play.Take());
            play.Do("press GameOver rightArrowPressed", "press GameOver OnRetryClick", "wait 0.5");
            Assert.Contains("scene: MenuScreen", play.Take());
            Assert.Equal(4, Pref("levelPlayed"));
        }
    }

    [Fact]
    public void ScoreOnePerPieceFiveForAPairAndCoinsForACoinPiece()
    {
        // Each sorted piece is worth 1 point, a same-colour pair is worth 5 and shows a +4 bonus,
        // and a coin piece adds 1 point and 5 coins.
        using (Play play = Round())
        {
            play.Sort(1);
            Assert.Equal(1, Play.Game.score);
            Assert.Contains("Score \"1\"", play.Screen());
            Assert.Equal(5, Combo(play));
            Assert.Contains("sound: EcoTextSound", play.Take());
            string s = play.Screen();
            Assert.Matches("EcoTextLabel \"[^\"]+\"", s);
            Assert.Contains("ComboBonus(Clone) \"+4\"", s);
            SortUntilCoin(play);
            int score = Play.Game.score, coins = Pref("ownedCoins");
            play.Sort(1);
            s = play.Screen();
            Assert.Equal(score + 1, Play.Game.score);
            Assert.Equal(coins + 5, Pref("ownedCoins"));
            Assert.Contains("CoinBonusNumber \"5\"", s);
            Assert.Contains("Amount \"+5\"", s);
            Clean(play.Take());
        }
    }

    [Fact]
    public void MuteSilencesEverySoundAndUnmuteBringsTheMusicBack()
    {
        using (Play play = Play.AfterTutorial())
        {
            play.Do("press Background optionsButtonPressed", "press OptionsMenu SoundButtonPressed");
            Assert.Contains("sound stopped: GameplayMusic", play.Take());
            // The options arrows move right and back to Basic before the round. The combo, loss,
            // retry and reopened options then run while muted.
            play.Do("press OptionsMenu rightArrowPressed", "press OptionsMenu leftArrowPressed", "press OptionsMenu backButtonPressed", "press Background playButtonPressed");
            Assert.Equal(5, Combo(play));
            string muted = Lose(play) + play.Do("wait 1.5", "press GameOver OnRetryClick", "wait 0.5", "press Background optionsButtonPressed").Take();
            // Unmuting restarts the music and saves soundPreference 0. None of the muted stretch
            // printed a sound line.
            play.Do("press OptionsMenu SoundButtonPressed", "press OptionsMenu backButtonPressed");
            string s = play.Take();
            Assert.Contains("sound: GameplayMusic", s);
            Assert.Contains("sound: BackButtonSound", s);
            Assert.Equal(0, Pref("soundPreference"));
            Assert.Contains("analytics: gameplayFinalScore", muted);
            Assert.DoesNotMatch("(?m)^sound", muted);
        }
    }

    [Fact]
    public void TextsFallBackToEnglishAndLoadSpanish()
    {
        // The language comes from LANG. French has no text file, so English is loaded, and an
        // unknown key returns a fixed fallback text.
        using (Play play = new Play("fr_FR.UTF-8"))
        {
            string s = play.Take();
            Assert.Contains("read: localizedText_French.json (missing)", s);
            Assert.Contains("read: localizedText_English.json", s);
            Assert.Contains("PlayButton \"Play\"", play.Screen());
            Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("no_such_key"));
        }
        // Spanish has its own file, so English is never read.
        using (Play play = new Play("es_ES.UTF-8"))
        {
            string s = play.Take();
            Assert.Contains("read: localizedText_Spanish.json", s);
            Assert.DoesNotContain("English", s);
            Assert.Contains("PlayButton \"Jugar\"", play.Screen());
        }
    }
}
