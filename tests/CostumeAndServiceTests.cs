/*
 * Tests that drive the game through a Play session with text commands ("press", "tap", "drag",
 * "wait", "background", "foreground") and check three things: the lines the game prints, the
 * screen dump taken after Player.Show, and PlayerPrefs values. Said and Shown both append
 * everything they take to one log, so NoExceptions can scan the whole test's output for
 * "exception:" at the end. The daily reward depends on a reply from the local world clock server,
 * so Until and Settle advance game time in 0.1 s steps against a real-time Stopwatch rather than a
 * fixed number of frames. Round plays one game to a chosen score and returns what was printed
 * during it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class CostumeAndServiceTests
{
    /// <summary>
    /// Maps each "key" of the English language file's "items" array to its "value". Tests use it to
    /// look up expected costume names, and to check that every text on a screen is one of its
    /// values. A duplicated key would make ToDictionary throw while the class is being initialised.
    /// </summary>
    static readonly Dictionary<string, string> En = JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath,
        "localizedText_English.json")))["items"].ToDictionary(i => (string)i["key"], i => (string)i["value"]);
    /// <summary>
    /// The costume ids the gift tests treat as possible gift prizes: one win sets exactly one of
    /// their achievement keys, and once all four are owned the gift pays coins instead.
    /// </summary>
    static readonly int[] giftIds = { 19, 20, 21, 23 };
    readonly StringBuilder log = new StringBuilder();

    /// <summary>
    /// Returns a local-time string set that many days back plus ten extra minutes; for example,
    /// DaysAgo(1) is 24 h 10 min ago. It uses the current culture's format, which is the same one
    /// DateTime.Parse reads back when the stored date is checked.
    /// </summary>
    static string DaysAgo(double days) => DateTime.Now.AddDays(-days).AddMinutes(-10).ToString();

    /// <summary>
    /// PlayerPrefs.GetInt answers 0 for a key that was never set, so asserting 0 covers both
    /// "unset" and "cleared".
    /// </summary>
    static int Pref(string key) => PlayerPrefs.GetInt(key);

    /// <summary>
    /// Screen roots are printed with two spaces of indent, followed by the name and ": ". For
    /// example, "MainMenu" matches "  MainMenu: ..." but not a more deeply indented child line. It
    /// returns "" when that root is absent, which tests use to assert a screen is gone.
    /// </summary>
    static string Line(string screen, string root)
        => screen.Split('\n').FirstOrDefault(l => l.StartsWith("  " + root + ": ")) ?? "";

    string Said(Play play)
    {
        // Take removes the pending output. Appending it to log keeps it available for the final
        // exception check.
        string s = play.Take();
        log.Append(s);
        return s;
    }

    string Shown(Play play)
    {
        // Draining earlier output first means the text taken after Player.Show holds only the
        // screen dump, not events from preceding commands.
        Said(play);
        Player.Show();
        return play.Take();
    }

    /// <summary>
    /// The whole log is checked, not just the last output, so an exception printed at any point in
    /// the test fails it.
    /// </summary>
    void NoExceptions(Play play) => Assert.DoesNotContain("exception:", log.Append(play.Take()).ToString());

    // The world clock answers in real time: game time runs until it has (10 s at most).
    static void Until(Play play, Func<bool> done)
    {
        // done() is asserted again after the loop, so running out the 10 s fails the test instead
        // of falling through silently.
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 10000) play.Do("wait 0.1");
        Assert.True(done());
    }

    static void DailyPopup(Play play)
    {
        // The popup is found by its instantiated clone name. Once it exists, 0.2 s more of game
        // time runs before its texts are read.
        Until(play, () => GameObject.Find("DailyPopup(Clone)") != null);
        play.Do("wait 0.2");
    }

    // For a check that changes nothing: game time runs for a real second and a half.
    static void Settle(Play play)
    {
        // Nothing is awaited here. The caller asserts afterwards that the popup, streak, coins and
        // stored date are unchanged after 1.5 real seconds.
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < 1500) play.Do("wait 0.1");
    }

    // A round ending with this score (its first piece falls in the middle); the countdown is tapped away.
    string Round(Play play, int score)
    {
        play.Do("press Background playButtonPressed");
        // A non-null next piece shows the round actually started before the score is forced.
        Assert.NotNull(play.NextPiece());
        Play.Game.score = score;
        // Up to 60 steps of 0.5 s gives the round 30 s of game time to reach game over with the
        // forced score.
        for (int i = 0; i < 60 && !Play.Game.gameOver; i++) play.Do("wait 0.5");
        Assert.True(Play.Game.gameOver);
        play.Do("press GameOver OnRetryClick", "wait 1.5");
        // The result holds everything printed from the play press through game over, including
        // sounds, analytics and leaderboard lines.
        return Said(play);
    }

    string Retry(Play play)
    {
        // Round has already pressed retry once. This second press leaves the game-over screen, and
        // its output includes "scene: MenuScreen".
        play.Do("press GameOver OnRetryClick", "wait 1");
        return Said(play);
    }

    [Fact]
    public void OutfitMenuShowsTheBestOfEachLevelTheTotalAndTheCoinsFromEachWayIn()
    {
        // start: false lets the prefs below be written before Player.Start, so the menus read them
        // on their first appearance.
        using (var play = new Play(start: false))
        {
            foreach (var (key, value) in new[] { ("maxScoreKey1", 12), ("maxScoreKey2", 34), ("maxScoreKey3", 56), ("maxScoreKey", 102), ("ownedCoins", 7), (ConstVars.tutoKey, 0) })
                Play.Prefs(key, value);
            Player.Start();
            // A dino tap two seconds in must not open the outfit menu. The same tap two seconds
            // later is one of the three ways in checked below.
            play.Do("wait 2", "tap Dino");
            Assert.DoesNotContain("OutfitMenu", Shown(play));
            play.Do("wait 2");
            // Each way in (store button, dino tap, dragging the outfit button) must open the same
            // menu, and the store button closes it again before the next one.
            foreach (string open in new[] { "press Background storeButtonPressed", "tap Dino", "drag OutfitButton" })
            {
                play.Do(open);
                // StoreCoinNumber shows ownedCoins (7). Total shows maxScoreKey (102) as stored,
                // not a sum of the three bests.
                Assert.StartsWith("  OutfitMenu(Clone): Title \"Costumes\" | BestBasic \"Best Level 1: 12\" | BestPro \"Best Level 2: 34\" | "
                    + "BestMaster \"Best Level 3: 56\" | Total \"Total: 102\" | StoreCoinNumber \"7\"", Line(Shown(play), "OutfitMenu(Clone)"));
                play.Do("press Background storeButtonPressed");
                Assert.DoesNotContain("OutfitMenu", Shown(play));
            }
            Round(play, 20);
            play.Do("press GameOver OnStoreClick");
            string screen = Shown(play);
            // A 20-point round on level 1 raises Best Level 1 from 12 to 20 and adds 20 to the
            // total: 102 + 20 = 122.
            Assert.Contains("BestBasic \"Best Level 1: 20\" | BestPro \"Best Level 2: 34\" | BestMaster \"Best Level 3: 56\" | Total \"Total: 122\"", screen);
            // The store opened from game over replaces the game-over screen, so no GameOver line
            // remains.
            Assert.Equal("", Line(screen, "GameOver"));
            NoExceptions(play);
        }
    }

    [Fact]
    public void GiftDumpsterTakesAHundredCoinsShakesAndGivesANewCostumeOrCoinsForAnOwnedOne()
    {
        using (Play play = Play.AfterTutorial(1, ("ownedCoins", 100)))
        {
            // With exactly 100 coins, buying empties the balance at once, before the prize
            // appears.
            play.Do("press Background giftButtonPressed", "press GiftScreen buyButtonPressed");
            Assert.Contains("sound: TrashCanShakingSound", Said(play));
            Assert.Equal(0, Pref("ownedCoins"));
            Assert.Contains("GiftCoinNumber \"0\"", Shown(play));
            // The prize popup is still absent at 1.4 s and present by 1.6 s.
            play.Do("wait 1.4");
            Assert.DoesNotContain("RewardPopup", Shown(play));
            play.Do("wait 0.2");
            // Assert.Single both checks that exactly one gift costume was unlocked and returns its
            // id for the text checks.
            int won = Assert.Single(giftIds, id => Pref("achievementKey" + id) == 1);
            string screen = Shown(play);
            Assert.Contains("RewardPopup(Clone): Title \"New costume unlocked!\" | CostumeTitle \"" + En["costume_" + won + "_name"] + "\"", screen);
            Assert.DoesNotContain("PriceText", screen);
            // After Use, the dino wears the won costume's first frame, the main menu shows 0
            // coins, and the gift screen is gone.
            play.Do("press RewardPopup useButtonPressed", "press GiftScreen buyButtonPressed", "wait 0.5");
            screen = Shown(play);
            Assert.Contains("dino: wears Costumes/costume" + won + "_frame1", screen);
            Assert.Contains("CoinNumber \"0\"", Line(screen, "MainMenu"));
            Assert.DoesNotContain("GiftScreen", screen);
            NoExceptions(play);
        }
        // Here all four gift costumes are already owned, so the 100 coins buy a coin prize of 50
        // or 75, shown as "+prize" with no popup.
        using (Play play = Play.AfterTutorial(1, ("ownedCoins", 100), ("achievementKey19", 1), ("achievementKey20", 1), ("achievementKey21", 1), ("achievementKey23", 1)))
        {
            play.Do("drag GiftButton", "press GiftScreen buyButtonPressed", "wait 1.6");
            int prize = Pref("ownedCoins");
            Assert.Contains(prize, new[] { 50, 75 });
            string screen = Shown(play);
            Assert.Contains("GiftCoinNumber \"" + prize + "\" | PriceText \"+" + prize + "\"", screen);
            Assert.DoesNotContain("RewardPopup", screen);
            NoExceptions(play);
        }
    }

    [Fact]
    public void AGameOverShowsEachUnlockedCostumeInTurnAndTheOneUsedStaysOnTheDino()
    {
        using (Play play = Play.AfterTutorial(1, ("level2Unlocked", 1), ("RatePopupDismiss", 1)))
        {
            // A score of 150 on level 1 passes both the 70 and the 150 thresholds, unlocking
            // costumes 2 and 8 in one round.
            Assert.Contains("sound: UnlockSound", Round(play, 150));
            Assert.Equal(1, Pref("achievementKey2"));
            Assert.Equal(1, Pref("achievementKey8"));
            string screen = Shown(play);
            Assert.Contains("RewardPopup(Clone): Title \"New costume unlocked!\" | CostumeTitle \"Sunglasses\" | CostumeDescription \"Score 70 on Basic\" | UseButton \"Use\" | ShareButton \"Share\"", screen);
            play.Do("press RewardPopup shareButtonPressed");
            // The share line carries the path of costume 2's preview image. The regex captures it
            // so the file can be checked to exist.
            string shared = Regex.Match(Said(play), @"share: (\S+/Costumes/costume2_preview\.png)\n").Groups[1].Value;
            Assert.True(File.Exists(shared));
            // Going back from the first popup brings up the second unlocked costume. Nothing has
            // been worn yet, so the dino has no costume.
            play.Do("press RewardPopup backButtonPressed", "wait 0.5");
            screen = Shown(play);
            Assert.Contains("CostumeTitle \"Chef\" | CostumeDescription \"Score 150 on Basic\"", screen);
            Assert.DoesNotContain("Sunglasses", screen);
            Assert.Contains("dino: no costume", screen);
            play.Do("press RewardPopup useButtonPressed", "wait 0.5");
            screen = Shown(play);
            Assert.DoesNotContain("RewardPopup", screen);
            Assert.Contains("dino: wears Costumes/costume8_frame1", screen);
            // The costume chosen with Use survives leaving the game and a full restart with
            // play.Start.
            Assert.Contains("scene: MenuScreen", Retry(play));
            Assert.Contains("dino: wears Costumes/costume8_frame1", Shown(play));
            NoExceptions(play);
            play.Start();
            Assert.Contains("dino: wears Costumes/costume8_frame1", Shown(play));
            NoExceptions(play);
        }
    }

    [Fact]
    public void DailyRewardOnTheFirstStartKeepsTodayAndGivesNothing()
    {
        // A fresh session with no saved prefs: the test waits until the world clock reply has
        // stored a date.
        using (var play = new Play())
        {
            Until(play, () => PlayerPrefs.GetString("dailyRewardDate") != "");
            play.Do("wait 1");
            // The stored date must parse and fall between five minutes ago and one minute ahead of
            // the test machine's clock.
            Assert.InRange(DateTime.Parse(PlayerPrefs.GetString("dailyRewardDate")), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(1));
            Assert.Equal(0, Pref("consecutiveDays"));
            Assert.Equal(0, Pref("ownedCoins"));
            Assert.DoesNotContain("DailyPopup", Shown(play));
            NoExceptions(play);
        }
    }

    [Fact]
    public void DailyRewardTheNextDayAddsADayToTheStreakAndGivesItsCostumeOrCoins()
    {
        // A streak of 1 with the last reward a day ago: this start must grow the streak to 2.
        using (Play play = Play.AfterTutorial(1, ("dailyRewardDate", DaysAgo(1)), ("consecutiveDays", 1)))
        {
            DailyPopup(play);
            Assert.Equal(2, Pref("consecutiveDays"));
            // The day-2 reward here is costume 29 (Recycler), shown with Use and Share buttons.
            Assert.NotEqual(0, Pref("achievementKey29"));
            Assert.Contains("DailyPopup(Clone): Title \"Daily reward\" | CostumeDescription \"Recycler\" | UseButton \"Use\" | ShareButton \"Share\"", Shown(play));
            play.Do("press DailyPopup ShareButtonPressed");
            Assert.Matches(@"share: \S+/Costumes/costume29_preview\.png\n", Said(play));
            play.Do("press DailyPopup UseButtonPressed", "wait 0.5");
            string screen = Shown(play);
            Assert.DoesNotContain("DailyPopup", screen);
            Assert.Contains("dino: wears Costumes/costume29_frame1", screen);
            // Using the daily costume stores its frame under "costume1" as well as dressing the
            // dino.
            Assert.Equal("Costumes/costume29_frame1", PlayerPrefs.GetString("costume1"));

            // Backdating the date again and cycling background and foreground makes the game
            // repeat its daily check without a restart.
            Play.Prefs("dailyRewardDate", DaysAgo(1));
            play.Do("background", "foreground");
            DailyPopup(play);
            Assert.Equal(3, Pref("consecutiveDays"));
            int coins = Pref("ownedCoins");
            // Day 3 pays coins, one of 10, 25, 30, 50 or 100. Coins start at 0, so the main menu
            // count must equal the pref.
            Assert.Contains(coins, new[] { 10, 25, 30, 50, 100 });
            screen = Shown(play);
            Assert.Contains("DailyPopup(Clone): Title \"Daily reward\" | MoneyText \"" + coins + "\" | BackButton \"Back\"", screen);
            Assert.Contains("CoinNumber \"" + coins + "\"", Line(screen, "MainMenu"));
            play.Do("press DailyPopup backButtonPressed", "wait 0.5");
            Assert.Contains("sound: BackButtonSound", Said(play));
            screen = Shown(play);
            Assert.DoesNotContain("DailyPopup", screen);
            Assert.Contains("dino: wears Costumes/costume29_frame1", screen);
            NoExceptions(play);
        }
    }

    [Fact]
    public void DailyRewardAfterADayMissedResetsTheStreakAndGivesNothing()
    {
        // The last reward was two days ago, so the day in between was missed: the streak of 3 must
        // drop to 0, with no coins and no popup.
        using (Play play = Play.AfterTutorial(1, ("dailyRewardDate", DaysAgo(2)), ("consecutiveDays", 3)))
        {
            Until(play, () => Pref("consecutiveDays") == 0);
            play.Do("wait 1");
            Assert.Equal(0, Pref("ownedCoins"));
            Assert.DoesNotContain("DailyPopup", Shown(play));
            NoExceptions(play);
        }
    }

    [Fact]
    public void GameOverShareSendsAScreenshotAndSpaceSavesOne()
    {
        using (Play play = Play.AfterTutorial())
        {
            // The Space key saves "screenshot.png", while game-over sharing writes a file named
            // "screenshot" with no extension and shares that path.
            string space = Path.Combine(Application.persistentDataPath, "screenshot.png"), shot = Path.Combine(Application.persistentDataPath, "screenshot");
            play.Do("key Space");
            Assert.Contains("screenshot: " + space + "\n", Said(play));
            Assert.True(File.Exists(space));
            Round(play, 5);
            play.Do("press GameOver OnShareClick", "wait 0.5");
            Assert.Contains("screenshot: " + shot + "\nshare: " + shot + "\n", Said(play));
            Assert.True(File.Exists(shot));
            NoExceptions(play);
        }
    }

    [Fact]
    public void LeaderboardsSignInAtTheMenuAndTakeTheScoresOfBasicProAndMasterButNotEasy()
    {
        using (Play play = Play.AfterTutorial(1, ("level2Unlocked", 1), ("level3Unlocked", 1), ("RatePopupDismiss", 1)))
        {
            // Sign-in is reported by the time the menu is up, before any button is pressed.
            Assert.Contains("games: signed in", Said(play));
            play.Do("press MainMenu LeaderboardButtonPressed");
            Assert.Contains("leaderboard: no scores", Said(play));
            string[] levels = { "Basic", "Pro", "Master", "Easy" };
            // Levels 1 to 4 print as Basic, Pro, Master and Easy, and get scores level + 5 (6, 7,
            // 8, 9). The level button on game over, then retry, moves to the next level.
            for (int level = 1; level <= 4; level++)
            {
                string said = Round(play, level + 5);
                Assert.Contains("gameplayFinalScore " + (level + 5) + " on " + levels[level - 1], said);
                if (level < 4) Assert.Contains("games: score " + (level + 5) + " reported to leaderboard_" + levels[level - 1].ToLower() + "\n", said);
                else Assert.DoesNotContain("games: score", said);
                play.Do("press GameOver OnLevelButtonClick");
                Retry(play);
            }
            play.Do("press MainMenu LeaderboardButtonPressed");
            // The leaderboard lists entries by name: basic 6, master 8, pro 7. Easy's 9 was never
            // reported, so it is absent.
            Assert.Contains("leaderboard: leaderboard_basic 6\nleaderboard: leaderboard_master 8\nleaderboard: leaderboard_pro 7\n", Said(play));
            NoExceptions(play);
        }
    }

    [Fact]
    public void PurchasesThroughTheBillingStandInEndUnpaidAndSaveNothing()
    {
        using (Play play = Play.AfterTutorial())
        {
            Said(play);
            play.Do("press MainMenu NoAdsButtonPressed");
            // The product id is all lowercase ("achievementkey5"), while the prefs use
            // "achievementKey5". Both spellings are checked.
            play.Do("press Purchaser BuyCostumeWithId achievementkey5");
            play.Do("press Background optionsButtonPressed", "press OptionsMenu OnGetPurchasePressed");
            // GetProductPrice answers $0.99 for either spelling, and no price error is printed.
            Assert.Equal("$0.99", Purchaser.instance.GetProductPrice("noads"));
            Assert.Equal("$0.99", Purchaser.instance.GetProductPrice("achievementKey5"));
            string said = Said(play);
            Assert.Contains("store: purchase of noads not paid", said);
            Assert.Contains("store: purchase of achievementkey5 not paid", said);
            Assert.Contains("analytics: optionsRestorePurchasesPressed", said);
            Assert.DoesNotContain("error retrieving item price", said);
            Assert.DoesNotContain("banner: removed", said);
            // Unpaid purchases must leave all three prefs at 0, so the "No ads" buttons stay on
            // the menu and the options screen.
            foreach (string key in new[] { "IAPAds", "achievementKey5", "boughtachievementKey5" })
                Assert.Equal(0, Pref(key));
            string screen = Shown(play);
            Assert.Contains("NoAdsButton \"No ads\"", Line(screen, "MainMenu"));
            Assert.Contains("NoAdsButton \"No ads\"", Line(screen, "OptionsMenu(Clone)"));
            NoExceptions(play);
        }
    }

    [Fact]
    public void PaidNoAdsRemovesTheBannerAndTheAdButtonsAndAPaidCostumeIsOwned()
    {
        using (Play play = Play.AfterTutorial())
        {
            Said(play);
            // ProcessPurchase is called directly with a NonConsumable product, which takes the
            // paid path without going through the store buttons.
            Purchaser.instance.ProcessPurchase(new PurchaseEventArgs(new Product("noads", ProductType.NonConsumable)));
            Assert.Contains("banner: removed", Said(play));
            Assert.Equal(1, Pref("IAPAds"));
            play.Do("press Background optionsButtonPressed");
            string options = Line(Shown(play), "OptionsMenu(Clone)");
            Assert.Contains("Restore purchases", options);
            Assert.DoesNotContain("No ads", options);
            // After paying for no ads, the pause screen keeps Resume but loses "No ads", and
            // returning to the menu prints no banner.
            play.Do("press OptionsMenu backButtonPressed", "press Background playButtonPressed");
            play.NextPiece();
            play.Do("press HUD onPauseButtonPressed");
            string pause = Line(Shown(play), "PauseScreen(Clone)");
            Assert.Contains("Resume", pause);
            Assert.DoesNotContain("No ads", pause);
            play.Do("press PauseScreen onBackToMainMenu", "wait 1");
            string said = Said(play);
            Assert.Contains("scene: MenuScreen", said);
            Assert.DoesNotContain("banner: shown", said);
            string menu = Line(Shown(play), "MainMenu");
            Assert.Contains("Leaderboard", menu);
            Assert.DoesNotContain("No ads", menu);

            play.Do("press Background storeButtonPressed");
            Assert.Contains("BuyButton \"Buy\"", Line(Shown(play), "OutfitMenu(Clone)"));
            // A paid costume sets both its achievement key and its "bought" key. The store then
            // replaces the Buy button with the total.
            Purchaser.instance.ProcessPurchase(new PurchaseEventArgs(new Product("achievementkey5", ProductType.NonConsumable)));
            Assert.Equal(1, Pref("achievementKey5"));
            Assert.Equal(1, Pref("boughtachievementKey5"));
            string store = Line(Shown(play), "OutfitMenu(Clone)");
            Assert.Contains("Total", store);
            Assert.DoesNotContain("Buy", store);
            NoExceptions(play);

            play.Do("press Background storeButtonPressed");
            Round(play, 5);
            string gameOver = Line(Shown(play), "GameOver");
            Assert.Contains("Share", gameOver);
            Assert.DoesNotContain("No ads", gameOver);
        }
    }

    [Fact]
    public void EverySoundAndBothMusicsPlayAndNoneWhileTheSoundIsOff()
    {
        // The same steps run twice: with sound on (0), every listed sound must be printed, and
        // with sound off (1), no line containing "sound" may appear.
        foreach (int off in new[] { 0, 1 })
            using (Play play = Play.AfterTutorial(1, ("soundPreference", off), ("ownedCoins", 100), ("RatePopupDismiss", 1),
                ("achievementKey19", 1), ("achievementKey20", 1), ("achievementKey21", 1), ("achievementKey23", 1)))
            {
                string said = Said(play);
                play.Do("press Background optionsButtonPressed", "press OptionsMenu leftArrowPressed", "press OptionsMenu rightArrowPressed",
                    "press OptionsMenu backButtonPressed", "press Background giftButtonPressed", "press GiftScreen buyButtonPressed", "wait 1.6");
                // The options arrows, the gift shake and a 70-point round on Basic (which unlocks
                // a costume) are the steps whose combined output is checked.
                said += Said(play) + Round(play, 70);
                if (off == 1) Assert.DoesNotContain("sound", said);
                else
                    foreach (string sound in new[] { "GameplayMusic", "ButtonSound", "ScrollSound", "BackButtonSound", "TrashCanShakingSound",
                        "sound stopped: TrashCanShakingSound", "UnlockSound", "GameOverMusic", "CountDownSound", "GameOverTextSound" })
                        Assert.Contains((sound.StartsWith("sound") ? "" : "sound: ") + sound + "\n", said);
                NoExceptions(play);
            }
    }

    [Fact]
    public void EveryTextOnTheMenuOptionsAndGameOverComesFromTheLanguageFile()
    {
        using (Play play = Play.AfterTutorial(1, ("maxScoreKey1", 30), ("RatePopupDismiss", 1)))
        {
            var screens = new List<(string, string)> { (Shown(play), "MainMenu") };
            play.Do("press Background optionsButtonPressed");
            screens.Add((Shown(play), "OptionsMenu(Clone)"));
            play.Do("press OptionsMenu backButtonPressed", "press Background playButtonPressed");
            Assert.NotNull(play.NextPiece());
            Play.Game.score = 12;
            // Up to 20 steps of 0.5 s allow 10 s of game time to reach game over.
            for (int i = 0; i < 20 && !Play.Game.gameOver; i++) play.Do("wait 0.5");
            screens.Add((Shown(play), "GameOver"));
            // The first game-over dump shows the continue countdown ("Timer 5"). After 7.5 s more,
            // the screen shows the best score and "Game over" instead.
            play.Do("wait 7.5");
            screens.Add((Shown(play), "GameOver"));
            foreach (var (screen, root) in screens)
            {
                // Each quoted text on a root's line must be a language-file value, a plain number,
                // or the "best" text followed by ": 30". At least five texts are required per
                // line, so a near-empty line cannot pass.
                var texts = Regex.Matches(Line(screen, root), "\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
                Assert.True(texts.Count >= 5, root);
                foreach (string text in texts)
                    Assert.True(En.ContainsValue(text) || Regex.IsMatch(text, @"^\d+$") || text == En["best"] + ": 30", root + ": " + text);
            }
            Assert.Contains("Timer \"5\" | ContinueButton \"Continue\"", screens[2].Item1);
            Assert.Contains("BestScoreText \"Best: 30\" | GameOverText \"Game over\"", screens[3].Item1);

            // A label added under GameOver with a key absent from the language file must show
            // "Localized text not found".
            var label = new GameObject("Unknown", typeof(RectTransform));
            label.transform.SetParent(GameObject.Find("GameOver").transform, false);
            label.AddComponent<Text>();
            label.AddComponent<LocalizedText>().key = "no_such_key";
            play.Do("wait 0.1");
            Assert.Contains("Unknown \"Localized text not found\"", Shown(play));
            NoExceptions(play);
        }
    }

    [Fact]
    public void SeventyOnBasicUnlocksTheSunglassesOnceAndOnBasicOnly()
    {
        // Level 2 is Pro. A 70 there must not unlock the Basic-only costume.
        using (Play play = Play.AfterTutorial(2, ("level2Unlocked", 1), ("RatePopupDismiss", 1)))
        {
            Assert.Contains("gameplayFinalScore 70 on Pro", Round(play, 70));
            Assert.DoesNotContain("RewardPopup", Shown(play));
            // Three level presses from Pro pass Master and Easy and reach Basic, as the next
            // round's "on Basic" line confirms.
            play.Do("press GameOver OnLevelButtonClick", "press GameOver OnLevelButtonClick", "press GameOver OnLevelButtonClick");
            Retry(play);
            // 69 is one short of the threshold, so achievementKey2 stays 0.
            Assert.Contains("gameplayFinalScore 69 on Basic", Round(play, 69));
            Assert.DoesNotContain("RewardPopup", Shown(play));
            Assert.Equal(0, Pref("achievementKey2"));
            Retry(play);
            Assert.Contains("analytics: achievementUnlocked costume_2_desc", Round(play, 70));
            Assert.Contains("CostumeTitle \"Sunglasses\"", Shown(play));
            Assert.Equal(1, Pref("achievementKey2"));
            Retry(play);
            // A second 70 on Basic after the unlock prints no achievement and shows no popup: the
            // unlock happens once.
            Assert.DoesNotContain("achievementUnlocked", Round(play, 70));
            Assert.DoesNotContain("RewardPopup", Shown(play));
            NoExceptions(play);
        }
        using (Play play = Play.AfterTutorial(1, ("RatePopupDismiss", 1)))
        {
            // After the options right-arrow press, a 75 on Basic still shows Sunglasses and leaves
            // achievementKey4 at 0.
            play.Do("press Background optionsButtonPressed", "press OptionsMenu rightArrowPressed", "press OptionsMenu backButtonPressed");
            Assert.Contains("gameplayFinalScore 75 on Basic", Round(play, 75));
            Assert.Equal(0, Pref("achievementKey4"));
            Assert.Contains("CostumeTitle \"Sunglasses\"", Shown(play));
            NoExceptions(play);
        }
    }

    [Fact]
    public void ATotalOfAThousandUnlocksThePirate()
    {
        // The stored total is 999, and a 0-point round adds nothing, so the Pirate stays locked.
        using (Play play = Play.AfterTutorial(1, ("maxScoreKey", 999), ("RatePopupDismiss", 1)))
        {
            Round(play, 0);
            Assert.DoesNotContain("RewardPopup", Shown(play));
            Retry(play);
            // Setting the total to exactly 1000 before the next round is enough to unlock costume
            // 6.
            Play.Prefs("maxScoreKey", 1000);
            Round(play, 0);
            Assert.Equal(1, Pref("achievementKey6"));
            Assert.Contains("CostumeTitle \"Pirate\" | CostumeDescription \"Collect 1000 points in total\"", Shown(play));
            NoExceptions(play);
        }
    }

    [Fact]
    public void TheDailyStreakGivesTheCostumeOfItsDayOnceAndNothingTwiceADay()
    {
        using (Play play = Play.AfterTutorial(1, ("dailyRewardDate", DaysAgo(1)), ("consecutiveDays", 3)))
        {
            // Costume 32 is marked owned beforehand. Days 4 and 6 must give Gardener and Beach
            // Dino, while days 5, 7 and 8 give coins.
            Play.Prefs("achievementKey32", 1);
            foreach (var (day, gift) in new[] { (4, "CostumeDescription \"Gardener\""), (5, "MoneyText"), (6, "CostumeDescription \"Beach Dino\""), (7, "MoneyText"), (8, "MoneyText") })
            {
                if (day > 4)
                {
                    Play.Prefs("dailyRewardDate", DaysAgo(1));
                    play.Do("background", "foreground");
                }
                DailyPopup(play);
                Assert.Equal(day, Pref("consecutiveDays"));
                Assert.Contains(gift, Line(Shown(play), "DailyPopup(Clone)"));
                play.Do("press DailyPopup backButtonPressed", "wait 0.1");
            }
            // After day 8, costumes 30, 31 and 32 are owned, and 29 is not.
            Assert.Equal(new[] { false, true, true, true }, new[] { 29, 30, 31, 32 }.Select(id => Pref("achievementKey" + id) != 0));
            int coins = Pref("ownedCoins");
            // Twenty hours ago counts as the same day. The daily check must change nothing: no
            // popup, a streak still at 8, the same coins, and the stored date untouched.
            string sameDay = DateTime.Now.AddHours(-20).ToString();
            Play.Prefs("dailyRewardDate", sameDay);
            play.Do("background", "foreground");
            Settle(play);
            Assert.DoesNotContain("DailyPopup", Shown(play));
            Assert.Equal(8, Pref("consecutiveDays"));
            Assert.Equal(coins, Pref("ownedCoins"));
            Assert.Equal(sameDay, PlayerPrefs.GetString("dailyRewardDate"));
            NoExceptions(play);
        }
    }

    [Fact]
    public void TheGiftNeedsAHundredCoins()
    {
        // 99 coins, one short of the price: the buy press must play no shake or unlock sound, keep
        // all 99 coins, and unlock none of the gift costumes.
        using (Play play = Play.AfterTutorial(1, ("ownedCoins", 99)))
        {
            play.Do("press Background giftButtonPressed");
            Said(play);
            play.Do("press GiftScreen buyButtonPressed", "wait 2");
            string said = Said(play);
            Assert.DoesNotContain("TrashCanShakingSound", said);
            Assert.DoesNotContain("UnlockSound", said);
            string screen = Shown(play);
            Assert.Contains("GiftScreen(Clone): Title \"Gift\" | BuyButton \"100\" | GiftCoinNumber \"99\"", screen);
            Assert.DoesNotContain("RewardPopup", screen);
            Assert.DoesNotContain("PriceText", screen);
            Assert.Equal(99, Pref("ownedCoins"));
            Assert.All(giftIds, id => Assert.Equal(0, Pref("achievementKey" + id)));
            NoExceptions(play);
        }
    }
}
