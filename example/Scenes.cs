// The game's two scenes as the engine would load them: scene 0, the startup scene, and scene 1,
// "MenuScreen", with every object the scripts find by name or tag or hold in fields, the prefabs
// they instantiate and the animation clips whose events they expect.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes from code. Register gives the engine one builder per scene index, and
/// each builder makes GameObjects through small chaining helpers, then wires the components' fields
/// to one another. Objects that scripts instantiate later are handed to Engine.Prefab, and the
/// helpers return them so fields can point at them. BuildMenu keeps a set order: prefabs first,
/// then the scripts on Background, then the world and the canvases. Last, every field of the
/// ScreenSetup on Background is filled. Animation clips are added with a length and (time, method
/// name) events, which the scripts' handlers expect.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Index 0 is the scene Player.Start loads, so BuildStartup runs first.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, "Startup", BuildStartup);
        Engine.RegisterScene(1, "MenuScreen", BuildMenu);
    }

    // Building blocks

    static GameObject Go(string name, Transform parent = null, string tag = null, bool active = true, bool ui = false)
    {
        // UI objects get a RectTransform when they are created, as UI layout needs.
        GameObject g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // worldPositionStays is false, so later local positions and scales are relative to the
        // parent.
        if (parent != null) g.transform.SetParent(parent, false);
        if (tag != null) g.tag = tag;
        // Activation comes after parent and tag are set; active false leaves the new object
        // inactive.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Sets the local position with z at 0 and returns the same object, so calls can chain.
    /// </summary>
    static GameObject At(this GameObject g, float x, float y)
    {
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>
    /// Adds the component and runs the optional setter on it. The component is returned, not the
    /// GameObject, so a chain after With goes on with the component.
    /// </summary>
    static T With<T>(this GameObject g, Action<T> set = null) where T : Component
    {
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// A key adds a LocalizedText with that key. The text defaults to empty, which Player.Show
    /// skips.
    /// </summary>
    static Text Label(string name, Transform parent, string key = null, string text = "")
    {
        Text t = Go(name, parent, ui: true).With<Text>(x => x.text = text);
        if (key != null) t.gameObject.With<LocalizedText>(x => x.key = key);
        return t;
    }

    /// <summary>A button: an image, the button and its label.</summary>
    static Button Btn(string name, Transform parent, string key = null, bool active = true)
    {
        // The image sprite takes the button's name. The child label is always called "Text", which
        // Player.Show reports under the button's name.
        GameObject g = Go(name, parent, ui: true, active: active);
        g.With<Image>(x => x.sprite = new Sprite(name));
        Label("Text", g.transform, key);
        return g.With<Button>();
    }

    /// <summary>
    /// Adds a CanvasScaler, then the Canvas that is returned; a tag and a parent are optional.
    /// </summary>
    static Canvas UIScreen(string name, string tag = null, Transform parent = null, bool active = true)
    {
        GameObject g = Go(name, parent, tag, active, ui: true);
        g.With<CanvasScaler>();
        return g.With<Canvas>();
    }

    /// <summary>
    /// The sprite name defaults to the object's name.
    /// </summary>
    static SpriteRenderer SpriteObject(string name, Transform parent = null, string sprite = null, bool active = true)
        => Go(name, parent, active: active).With<SpriteRenderer>(s => s.sprite = new Sprite(sprite ?? name));

    /// <summary>
    /// The default state stays null unless one is given.
    /// </summary>
    static Animator Anim(GameObject g, string defaultState = null)
        => g.With<Animator>(a => a.defaultState = defaultState);

    /// <summary>
    /// Registers the component's GameObject and returns the component itself, keeping its type for
    /// the caller.
    /// </summary>
    static T Prefab<T>(T c) where T : Component
    {
        Engine.Prefab(c.gameObject);
        return c;
    }

    static GameObject Prefab(GameObject g) => Engine.Prefab(g);

    /// <summary>
    /// Names are numbered from 1: Sprites("Bubble", 5) gives Bubble1 to Bubble5.
    /// </summary>
    static Sprite[] Sprites(string name, int n)
    {
        var s = new Sprite[n];
        for (int i = 0; i < n; i++) s[i] = new Sprite(name + (i + 1));
        return s;
    }

    /// <summary>
    /// Each source gets a child object and a clip, both with the given name. The enabled flag is
    /// set after creation, so the music source starts disabled.
    /// </summary>
    static AudioSource Audio(Transform parent, string name, bool enabled = true)
    {
        AudioSource a = Go(name, parent).With<AudioSource>(x => x.clip = new AudioClip(name));
        a.enabled = enabled;
        return a;
    }

    /// <summary>
    /// Four colours, one for each of the four LevelButton sprites that GameOverMenu and OptionsMenu
    /// receive.
    /// </summary>
    static readonly Color[] levelColors = { new Color(0.2f, 0.35f, 0.04f), new Color(0.46f, 0.18f, 0.1f), new Color(1f, 0.84f, 0.84f), new Color(0.1f, 0.3f, 0.6f) };

    /// <summary>
    /// The ParticleSystem sits on a child, which is where Player.Show looks for a playing confetti.
    /// Each call makes its own prefab; the game-over, daily and gift screens each take one.
    /// </summary>
    static GameObject Confetti()
    {
        GameObject g = Go("Confetti");
        Go("Particles", g.transform).With<ParticleSystem>();
        return Prefab(g);
    }

    // Scene 0: the texts of the system language are loaded, then the menu opens.

    static void BuildStartup()
    {
        Go("LocalizationManager").With<LocalizationManager>();
        GameObject logo = Go("LogoVideo");
        // The LogoVideo's player is a MediaPlayerCtrl on the same object.
        logo.With<LogoVideo>(l => l.logoVideo = logo.With<MediaPlayerCtrl>());
        Go("StartupManager").With<StartupManager>();
        GameObject sound = Go("SoundManager");
        sound.With<SoundManager>(s =>
        {
            // The music source is disabled, while the sound-effect sources below stay enabled.
            s.musicSource = Audio(sound.transform, "Music", enabled: false);
            s.gameplayMusic = new AudioClip("GameplayMusic");
            s.gameOverMusic = new AudioClip("GameOverMusic");
            s.buttonSound = Audio(sound.transform, "ButtonSound");
            s.backButtonSound = Audio(sound.transform, "BackButtonSound");
            s.scrollSound = Audio(sound.transform, "ScrollSound");
            s.countDownSound = Audio(sound.transform, "CountDownSound");
            s.unlockSound = Audio(sound.transform, "UnlockSound");
            s.trashCanShakingSound = Audio(sound.transform, "TrashCanShakingSound");
            s.gameOverTextSound = Audio(sound.transform, "GameOverTextSound");
        });
    }

    // Scene 1: the menu, the round, and every screen opened from them.

    static void BuildMenu()
    {
        // At(0, 0) sets a local position, then the world position moves the main camera to z -10.
        Go("Main Camera", tag: "MainCamera").At(0, 0).With<Camera>().transform.position = new Vector3(0, 0, -10);
        Go("GuiCamera").With<Camera>();
        Go("ParticleCamera").With<Camera>();

        // Prefabs
        RewardPopup reward = RewardPopupPrefab();
        // The achievement manager prefab takes the reward popup built just above, so
        // RewardPopupPrefab runs first.
        GameObject achievementManager = Prefab(Go("AchievementManager"));
        achievementManager.With<AchievementSingletonManager>(a => { a.reward = reward; a.dinoRex = new Sprite("DinoRex"); });
        GameObject gameManager = Prefab(Go("GameManager"));
        gameManager.With<GameManagerSingleton>(m =>
        {
            // The four garbage prefabs, in type order. Garbage names them Garbage1 to Garbage4
            // from the tag's last character.
            m.garbageItems = new[] { Garbage("GarbageType1"), Garbage("GarbageType2"), Garbage("GarbageType3"), Garbage("GarbageType4") };
            m.coinGarbage = Garbage("coin");
        });
        Canvas storeMenu = StoreMenuPrefab();
        GameObject difficultySelection = DifficultySelectionPrefab();
        DailyPopup dailyPopup = DailyPopupPrefab();
        PauseHold pauseHold = PauseHoldPrefab();
        MediaPlayerFullScreenCtrl tutoVideo = Prefab(Go("TutorialVideo").With<MediaPlayerFullScreenCtrl>());

        // The scripts on Background start first: the rest of the menu reads the level they set.
        GameObject background = Go("Background");
        background.With<Background>();
        background.With<Screenshots>();
        DailyReward dailyReward = background.With<DailyReward>(d => d.dailyPopup = dailyPopup);
        // ScreenSetup stays empty here; its fields are filled at the end of BuildMenu, once
        // everything it points at exists.
        ScreenSetup screen = background.With<ScreenSetup>();

        // World
        GameObject sky = SpriteObject("skyBackground").gameObject;
        sky.With<SkyController>();
        RushmoreFaces faces = BuildRushmoreFaces();
        GameObject clouds = Go("CloudEmitter");
        clouds.With<CloudEmitter>(c => { c.cloud1 = Prefab(SpriteObject("Cloud1").gameObject); c.cloud2 = Prefab(SpriteObject("Cloud2").gameObject); });
        // The two colliders are found by name later, when GarbageRain is set up in BuildGameOver,
        // so they must exist before that.
        Go("BoxCollider", tag: "boxCollider").At(0, 1f).With<BoxCollider2D>(b => b.size = new Vector2(8, 0.2f));
        Go("FloorCollider", tag: "floorCollider").At(0, -4.6f).With<BoxCollider2D>(b => b.size = new Vector2(2f, 0.4f));
        // The dino takes the store menu, difficulty selection and Rushmore faces, so those are
        // built first.
        DinoController dino = BuildDino(storeMenu, difficultySelection, faces);
        GameObject shadowOverlay = SpriteObject("ShadowOverlay").gameObject;
        // SwitchCans sits at y -6.2, low on the screen.
        GameObject switchCans = SpriteObject("SwitchCans").gameObject.At(0, -6.2f);

        // Canvases
        Canvas hud = UIScreen("HUD");
        Canvas mainMenu = UIScreen("MainMenu");
        Canvas gameOver = UIScreen("GameOver");
        // The ad manager's gameOverMenu is set later, because BuildGameOver itself needs the ad
        // manager.
        UnityAdManager adManager = Go("AdManager").With<UnityAdManager>(a => a.pauseHold = pauseHold);
        GameObject banner = Go("Banner");
        BannerViewController bannerView = banner.With<BannerViewController>();
        banner.With<AdsController>();
        Go("Purchaser").With<Purchaser>(p => p.bannerView = bannerView);

        // The tutorial text starts with the "Default" font. ScreenSetup also gets a separate
        // "TutorialFont".
        Text tutoText = Label("TutoText", hud.transform);
        tutoText.font = new Font("Default");
        GameObject handTuto = Go("HandTuto", hud.transform, active: false, ui: true);
        handTuto.With<Image>();
        handTuto.With<HandTutoScript>(h =>
        {
            h.animator = Anim(handTuto);
            h.tutoText = tutoText;
            // One "Hand" sprite fills all five hand fields.
            h.handSwipe = h.handSwipeLeft = h.handSwipeRight = h.handSwipeDown = h.handTap = new Sprite("Hand");
        });

        // BestScore is built under the GameOver canvas before the HUD, because both HudController
        // and GameOverMenu take its image.
        GameObject bestScore = Go("BestScore", gameOver.transform, ui: true);
        bestScore.With<Image>();
        Label("BestScoreText", bestScore.transform);
        HudController hudController = BuildHud(hud, bestScore);

        hudController.mainScreen = screen;
        switchCans.With<TrashCanSwiper>(s => s.mainScreen = screen);

        MainMenu menu = BuildMainMenu(mainMenu, screen, tutoVideo);
        MainMenuHandController hand = Go("MainMenuHand", mainMenu.transform, ui: true).With<MainMenuHandController>();
        hand.anim = Anim(hand.gameObject);
        hand.mainMenuText = Label("MainMenuText", hand.transform);

        // The pause button built by BuildHud goes to the game-over menu too.
        GameOverMenu gameOverMenu = BuildGameOver(gameOver, dino, storeMenu, hudController.pause, adManager, hudController, bestScore);
        adManager.gameOverMenu = gameOverMenu;

        Canvas splash = UIScreen("Splash");
        Label("SplashText", splash.transform, "play");
        // The splash takes the main menu, the dino, the menu hand and the tutorial video; all of
        // them are built above.
        splash.gameObject.With<CustomSplash>(c => { c.mainMenu = menu; c.dino = dino; c.handController = hand; c.tutoVideo = tutoVideo; });

        // ScreenSetup gets the Button component of the PlayButton that BuildMainMenu created.
        Button playButton = menu.playButton.GetComponent<Button>();
        Button levelButton = Btn("LevelButton", mainMenu.transform);
        Canvas pauseMenu = PauseMenuPrefab(pauseHold);

        screen.gameManager = gameManager;
        screen.achievementManager = achievementManager;
        screen.swipeHand = Go("SwipeHand", mainMenu.transform, ui: true);
        screen.handTap = Go("HandTap", mainMenu.transform, ui: true);
        screen.giftScreen = GiftScreenPrefab(reward);
        screen.shadowOverlay = shadowOverlay;
        screen.otherGamesMenu = OtherGamesPrefab();
        screen.optionsMenu = OptionsMenuPrefab();
        screen.storeMenu = storeMenu;
        screen.mainMenu = mainMenu;
        screen.pauseMenu = pauseMenu;
        screen.HUD = hud;
        screen.playButton = playButton;
        screen.levelButton = levelButton;
        screen.switchCans = switchCans;
        screen.handTuto = handTuto.GetComponent<HandTutoScript>();
        screen.dino = dino;
        screen.handController = hand;
        screen.coinText = menu.coinNumber.GetComponent<Text>();
        screen.scoreText = hudController.score.GetComponent<Text>();
        screen.tutoText = tutoText;
        screen.difficultySelection = difficultySelection;
        screen.dailyReward = dailyReward;
        screen.dailyPopup = dailyPopup;
        screen.ratePopup = PopupPrefab<RatePopup>("RatePopup", "rate_text", "rate_button");
        // The four cans come from Can, with types 1 to 4 and their column positions from
        // ConstVars.
        screen.trashCan1 = Can(1, ConstVars.klvl2Position1);
        screen.trashCan2 = Can(2, ConstVars.klvl2Position2);
        screen.trashCan3 = Can(3, ConstVars.klvl2Position3);
        screen.trashCan4 = Can(4, ConstVars.klvl2Position4);
        screen.pauseButton = hudController.pause;
        screen.tutoTextFont = new Font("TutorialFont");
        screen.adManager = adManager;
    }

    static GarbageItem Garbage(string tag)
    {
        // "coin" gives CoinGarbage; any other tag takes its last character, so "GarbageType3"
        // gives Garbage3. The tag is kept on the object, and Player.Show prints it.
        GameObject g = Go(tag == "coin" ? "CoinGarbage" : "Garbage" + tag.Substring(tag.Length - 1), tag: tag);
        g.With<SpriteRenderer>(s => s.sprite = new Sprite(g.name));
        GarbageItem item = g.With<GarbageItem>();
        item.rigidBody = g.With<Rigidbody2D>();
        item.collider = g.With<CircleCollider2D>(c => c.radius = 0.3f);
        // Each garbage prefab gets its own AccelFX prefab with an Animator.
        GameObject accel = Prefab(Go("AccelFX"));
        Anim(accel);
        item.accelFX = accel;
        item.garbageBubble = Prefab(SpriteObject("GarbageBubble").gameObject);
        item.garbageBubbles = Sprites("Bubble", 5);
        // The garbage item is registered as a prefab too, so the game manager can instantiate it.
        return Prefab(item);
    }

    static TrashCan Can(int type, float column)
    {
        GameObject g = Go("TrashCan" + type);
        g.With<SpriteRenderer>(s => s.sprite = new Sprite(g.name));
        // The can's collider is 1.2 by 1. The front dumpster, combo fire and explosion children
        // start inactive.
        g.With<BoxCollider2D>(b => b.size = new Vector2(1.2f, 1f));
        TrashCan can = g.With<TrashCan>(t => { t.trashCanType = type; t.columnNumber = column; });
        can.frontDumpster = SpriteObject("FrontDumpster", g.transform, active: false).gameObject;
        can.comboAnimation = Go("ComboFire", g.transform, active: false);
        Anim(can.comboAnimation);
        GameObject explosion = Go("Explosion", g.transform, active: false);
        explosion.With<ExplosionFX>(e => e.trashCan = can);
        // The 0.4-second explosion clip fires explosionAnimationFinished at its end.
        Anim(explosion).AddClip("Explosion", 0.4f, (0.4f, "explosionAnimationFinished"));
        return Prefab(can);
    }

    static RushmoreFaces BuildRushmoreFaces()
    {
        GameObject g = Go("RushmoreFaces");
        return g.With<RushmoreFaces>(f =>
        {
            f.washington = SpriteObject("Washington", g.transform).gameObject;
            f.teddy = SpriteObject("Teddy", g.transform).gameObject;
            f.jefferson = SpriteObject("Jefferson", g.transform).gameObject;
            f.lincoln = SpriteObject("Lincoln", g.transform).gameObject;
            f.washingtonFaces = Sprites("WashingtonFace", 2);
            f.teddyFaces = Sprites("TeddyFace", 2);
            f.jeffersonFaces = Sprites("JeffersonFace", 2);
            f.lincolnFaces = Sprites("LincolnFace", 2);
        });
    }

    static DinoController BuildDino(Canvas storeMenu, GameObject difficultySelection, RushmoreFaces faces)
    {
        // The object is named "Dino", the name Player.Show finds. It stands at y 3.2 and is scaled
        // to 0.9.
        GameObject g = Go("Dino").At(0, 3.2f);
        g.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        g.With<SpriteRenderer>(s => s.sprite = new Sprite("Dino"));
        g.With<BoxCollider2D>(b => b.size = new Vector2(1.5f, 1.5f));
        Animator anim = Anim(g);
        // DinoIdle fires an event at its start and at its end. dinoThrow raises the hands at 0.1
        // seconds and throws at 0.2.
        anim.AddClip("DinoIdle", 0.5f, (0f, "OnIdleStart"), (0.5f, "OnIdleEnd"));
        anim.AddClip("dinoThrow", 0.3f, (0.1f, "OnHandsUpAnimation"), (0.2f, "ThrowGarbage"));
        return g.With<DinoController>(d =>
        {
            d.anim = anim;
            d.faceList = new System.Collections.Generic.List<Sprite>(Sprites("DinoFace", 4));
            d.dinoFace = SpriteObject("DinoFace", g.transform).gameObject;
            d.facesController = faces;
            // The costume starts inactive, so Player.Show prints "no costume" until something
            // activates it.
            d.costume = SpriteObject("Costume", g.transform, active: false).gameObject;
            d.storeMenu = storeMenu;
            d.difficultySelection = difficultySelection;
        });
    }

    static HudController BuildHud(Canvas hud, GameObject bestScore)
    {
        HudController h = hud.gameObject.With<HudController>();
        GameObject eco = Go("EcoText", hud.transform, ui: true);
        eco.With<Image>();
        Label("EcoTextLabel", eco.transform);
        eco.With<EcoTextScript>(e => { e.splashBubble = Sprites("SplashBubble", 3); e.showSFX = Audio(eco.transform, "EcoTextSound"); });
        // The one-second EcoText clip fires HideComboText at its end.
        Anim(eco, "EcoText").AddClip("EcoText", 1f, (1f, "HideComboText"));
        h.ecoText = eco;
        // The combo bonus keeps its Text on the root; the coin bonus keeps it in an "Amount"
        // child.
        h.comboBonus = BonusPrefab("ComboBonus", true);
        h.coinBonus = BonusPrefab("CoinBonus", false);
        GameObject shine = Go("ScoreShine", hud.transform, ui: true);
        Anim(shine);
        shine.With<ShineSpin>();
        h.scrollShine = shine.With<Image>();
        h.coinNumber = Label("CoinBonusNumber", hud.transform).gameObject;
        // The score label starts at "0", and HudController holds its RectTransform.
        h.score = (RectTransform)Label("Score", hud.transform, text: "0").transform;
        GameObject pause = Btn("Pause", hud.transform).gameObject;
        h.pause = pause;
        h.bestScore = bestScore.GetComponent<Image>();
        h.bestScoreText = bestScore.GetComponentInChildren<Text>();
        return h;
    }

    /// <summary>
    /// The clip takes the prefab's name and fires HideComboBonus at its 0.8-second end.
    /// </summary>
    static GameObject BonusPrefab(string name, bool textOnRoot)
    {
        GameObject g = Go(name, ui: true);
        if (textOnRoot) g.With<Text>();
        else Label("Amount", g.transform);
        g.With<ComboBonus>();
        Anim(g, name).AddClip(name, 0.8f, (0.8f, "HideComboBonus"));
        return Prefab(g);
    }

    static MainMenu BuildMainMenu(Canvas canvas, ScreenSetup screen, MediaPlayerFullScreenCtrl tutoVideo)
    {
        Transform t = canvas.transform;
        MainMenu m = canvas.gameObject.With<MainMenu>();
        m.mainScreen = screen;
        // The same button serves as adsButton and, through its transform, as noAdsButton.
        m.adsButton = Btn("NoAdsButton", t, "no_ads");
        m.free = Go("Free", t, ui: true).With<Image>();
        m.settingsButton = (RectTransform)Btn("SettingsButton", t).transform;
        m.coinNumber = (RectTransform)Label("CoinNumber", t).transform;
        m.noAdsButton = (RectTransform)m.adsButton.transform;
        m.trophyButton = (RectTransform)Btn("LeaderboardButton", t, "leaderboard").transform;
        m.tutoVideoButton = (RectTransform)Btn("TutorialVideoButton", t).transform;
        m.notePopup = PopupPrefab<NotePopup>("NotePopup", "note_text", "ok").gameObject;
        // Play sits at (375, 700), above gift and outfit at (175, 450) and (575, 450). The
        // draggable garbage is below them at (375, 250).
        m.playButton = MenuButton("PlayButton", t, "playButton", "play", 375, 700);
        m.playButtonCenter = Go("PlayButtonCenter", t, ui: true);
        m.giftButton = MenuButton("GiftButton", t, "giftButton", "open", 175, 450);
        m.costumeButton = MenuButton("OutfitButton", t, "outfitButton", "outfit_title", 575, 450);
        // The draggable garbage carries a 40 by 40 collider and a Rigidbody2D, like the 160 by 120
        // menu buttons, so it can touch them.
        GameObject drag = Go("DragGarbage", t, ui: true).At(375, 250);
        drag.With<Image>();
        drag.With<BoxCollider2D>(b => b.size = new Vector2(40, 40));
        drag.With<Rigidbody2D>();
        drag.With<DraggableGarbage>(d => d.menu = m);
        m.dragGarbage = drag;
        GameObject coinPopup = UIScreen("CoinPopup").gameObject;
        Label("CoinPopupText", coinPopup.transform, "coin_popup_text");
        coinPopup.With<CoinPopup>();
        m.coinPopup = Prefab(coinPopup);
        m.tutoVideo = tutoVideo;
        return m;
    }

    /// <summary>
    /// The button keeps its label key, takes the given tag, and gets a collider and a Rigidbody2D.
    /// </summary>
    static GameObject MenuButton(string name, Transform parent, string tag, string key, float x, float y)
    {
        GameObject g = Btn(name, parent, key).gameObject.At(x, y);
        g.tag = tag;
        g.With<BoxCollider2D>(b => b.size = new Vector2(160, 120));
        g.With<Rigidbody2D>();
        return g;
    }

    static GameOverMenu BuildGameOver(Canvas canvas, DinoController dino, Canvas storeMenu, GameObject pause,
        UnityAdManager adManager, HudController hud, GameObject bestScore)
    {
        Transform t = canvas.transform;
        // Game-over clip events: the text finishes at 0.5 seconds, reward popups show at 1, and
        // display ends at 1.2.
        Anim(canvas.gameObject).AddClip("GameOverTextShrink", 1.2f,
            (0.5f, "hasFinishedTextAnimation"), (1f, "showRewardPopups"), (1.2f, "hasFinishedDisplaying"));
        GameOverMenu g = canvas.gameObject.With<GameOverMenu>();
        g.dino = dino;
        g.buttons = Sprites("LevelButton", 4);
        g.buttonColors = levelColors;
        g.storeMenu = storeMenu.GetComponent<ScrollMenuScript>();
        g.pauseButton = pause;
        g.gameOverText = Label("GameOverText", t, "game_over").gameObject;
        g.retryText = Label("RetryText", t);
        g.newText = Label("NewText", t, "new_best").gameObject;
        // The "new best" text is built inactive.
        g.newText.SetActive(false);
        g.trophy = Go("Trophy", t, active: false, ui: true);
        g.trophy.With<Image>();
        g.confeti = Confetti();
        GameObject panel = Go("OptionsPanel", t, ui: true);
        // setNoAdsButton fires at the very start of the panel's clip.
        Anim(panel).AddClip("gameOverPanelAnimation", 0.5f, (0f, "setNoAdsButton"));
        panel.With<GOOptionsPanel>(p => p.adsButton = Btn("GameOverNoAdsButton", panel.transform, "no_ads"));
        g.levelButton = Btn("GameOverLevelButton", panel.transform);
        g.levelLockedText = Label("LevelLockedText", panel.transform);
        Btn("ShareButton", panel.transform, "share");
        Btn("StoreButton", panel.transform, "outfit_title");
        g.optionsPanel = panel;
        GameObject cont = Go("ContinuePanel", t, ui: true);
        Label("Timer", cont.transform);
        Btn("ContinueButton", cont.transform, "continue");
        g.continuePanel = cont;
        // GameObject.Find runs while the setter runs, here at build time, so it finds the two
        // colliders BuildMenu created earlier.
        GameObject rain = Prefab(Go("GarbageRain"));
        rain.With<GarbageRain>(r =>
        {
            r.boxCollider = GameObject.Find("BoxCollider");
            r.floorCollider = GameObject.Find("FloorCollider");
            // A separate Ground prefab, 8 by 0.5, joins the two scene colliders.
            r.groundCollider = Prefab(Go("Ground").With<BoxCollider2D>(b => b.size = new Vector2(8, 0.5f)).gameObject);
        });
        g.garbageRain = rain;
        g.scoreShine = hud.scrollShine;
        g.bestScore = bestScore.GetComponent<Image>();
        g.adManager = adManager;
        return g;
    }

    /// <summary>
    /// The popup has a localized message, one localized button and component T on its canvas; it is
    /// returned as a registered prefab.
    /// </summary>
    static T PopupPrefab<T>(string name, string textKey, string buttonKey) where T : Component
    {
        Canvas c = UIScreen(name);
        Label("Message", c.transform, textKey);
        Btn("Button", c.transform, buttonKey);
        return Prefab(c.gameObject.With<T>());
    }

    static RewardPopup RewardPopupPrefab()
    {
        Canvas c = UIScreen("RewardPopup");
        Transform t = c.transform;
        RewardPopup r = c.gameObject.With<RewardPopup>();
        r.title = Label("Title", t);
        r.costumePopup = Go("CostumePopup", t, ui: true);
        r.costumeTitle = Label("CostumeTitle", r.costumePopup.transform);
        r.costumeDescription = Label("CostumeDescription", r.costumePopup.transform);
        r.dinoCostume = Go("DinoCostume", r.costumePopup.transform, ui: true).With<Image>();
        Btn("UseButton", r.costumePopup.transform, "use");
        Btn("ShareButton", r.costumePopup.transform, "share");
        r.levelPopup = Go("LevelPopup", t, ui: true);
        r.levelButton = Btn("LevelButton", r.levelPopup.transform);
        r.levelButtonText = r.levelButton.GetComponentInChildren<Text>();
        Btn("BackButton", t, "back");
        // The 0.3-second pop-in clip fires removePopup at its end.
        r.anim = Anim(c.gameObject).AddClip("RewardPopIn", 0.3f, (0.3f, "removePopup"));
        r.basicButton = new Sprite("BasicButton");
        r.proButton = new Sprite("ProButton");
        r.masterButton = new Sprite("MasterButton");
        return Prefab(r);
    }

    static Canvas StoreMenuPrefab()
    {
        // The canvas is tagged "storeMenu". The dino takes it as a Canvas, and the game-over menu
        // takes its ScrollMenuScript.
        Canvas c = UIScreen("OutfitMenu", "storeMenu");
        Transform t = c.transform;
        Label("Title", t, "outfit_title");
        c.gameObject.With<ScrollMenuScript>(s =>
        {
            s.score1 = Label("BestBasic", t);
            s.score2 = Label("BestPro", t);
            s.score3 = Label("BestMaster", t);
            s.totalScore = Label("Total", t);
            s.coinNumber = Label("StoreCoinNumber", t);
            s.backbutton = (RectTransform)Btn("BackButton", t, "back").transform;
            // coins and coinNumber refer to the same label.
            s.coins = (RectTransform)s.coinNumber.transform;
        });
        GameObject profile = Go("ProfileScreen", t, ui: true);
        profile.With<CreateProfile>(p => p.buyButton = Btn("BuyButton", profile.transform, "buy").gameObject);
        return Prefab(c);
    }

    static GameObject DifficultySelectionPrefab()
    {
        Canvas c = UIScreen("DifficultySelection");
        Label("Title", c.transform, "difficulty");
        Btn("ArrowButton", c.transform);
        c.gameObject.With<FirstDifficultySelection>(f =>
        {
            f.basicButton = new Sprite("BasicButton");
            f.kidsButton = new Sprite("EasyButton");
            f.levelButton = Btn("LevelButton", c.transform);
            // The level button starts with the basic sprite.
            f.levelButton.GetComponent<Image>().sprite = f.basicButton;
        });
        return Prefab(c.gameObject);
    }

    static DailyPopup DailyPopupPrefab()
    {
        Canvas c = UIScreen("DailyPopup");
        Transform t = c.transform;
        DailyPopup d = c.gameObject.With<DailyPopup>();
        d.title = Label("Title", t);
        d.moneyPopup = Go("MoneyPopup", t, ui: true);
        d.moneyText = Label("MoneyText", d.moneyPopup.transform);
        d.costumePopup = Go("CostumePopup", t, ui: true);
        d.dinoCostume = Go("DinoCostume", d.costumePopup.transform, ui: true).With<Image>();
        d.costumeDescription = Label("CostumeDescription", d.costumePopup.transform);
        Btn("UseButton", d.costumePopup.transform, "use");
        Btn("ShareButton", d.costumePopup.transform, "share");
        Btn("BackButton", t, "back");
        // The daily popup has its own confetti prefab.
        d.confeti = Confetti();
        return Prefab(d);
    }

    static PauseHold PauseHoldPrefab()
    {
        Canvas c = UIScreen("PauseHold");
        PauseHold h = c.gameObject.With<PauseHold>();
        // The countdown label is the PauseHold's timer.
        h.timer = Label("Countdown", c.transform);
        return Prefab(h);
    }

    static Canvas PauseMenuPrefab(PauseHold hold)
    {
        Canvas c = UIScreen("PauseScreen");
        Label("Title", c.transform, "pause_title");
        Btn("ResumeButton", c.transform, "resume");
        Btn("MainMenuButton", c.transform, "main_menu");
        // The pause screen takes the PauseHold prefab passed in, which the ad manager also holds.
        c.gameObject.With<PauseScreen>(p => { p.pauseHold = hold; p.adsButton = Btn("NoAdsButton", c.transform, "no_ads"); });
        return Prefab(c);
    }

    static GameObject GiftScreenPrefab(RewardPopup reward)
    {
        Canvas c = UIScreen("GiftScreen");
        Transform t = c.transform;
        Label("Title", t, "gift_title");
        GiftDumpster g = c.gameObject.With<GiftDumpster>();
        g.dumpster = Go("Dumpster", t, ui: true);
        g.dumpster.With<Image>();
        g.dumpsterButton = g.dumpster.With<Button>();
        g.buyButton = Btn("BuyButton", t).gameObject;
        // The use button and the back of the dumpster start inactive.
        g.useButton = Btn("UseButton", t, active: false).gameObject;
        g.coinNumber = Label("GiftCoinNumber", t);
        g.dumpsterFront = Go("DumpsterFront", t, ui: true);
        g.dumpsterFront.With<Image>();
        g.dumpsterBehind = Go("DumpsterBehind", t, active: false, ui: true);
        g.dumpsterBehind.With<Image>();
        g.price = Go("Price", t, ui: true);
        g.price.With<Image>();
        Label("PriceText", g.price.transform);
        g.coinPrize = new Sprite("CoinPrize");
        g.giftButton = new Sprite("GiftButton");
        g.backButton = (RectTransform)Btn("BackButton", t, "back").transform;
        // The 1.5-second shake clip fires openDumpster at its end.
        g.anim = Anim(c.gameObject).AddClip("DumpsterShake", 1.5f, (1.5f, "openDumpster"));
        g.reward = reward;
        g.confeti = Confetti();
        return Prefab(c.gameObject);
    }

    /// <summary>
    /// Called twice, once for ScreenSetup and once inside OptionsMenuPrefab, so each makes its own
    /// prefab.
    /// </summary>
    static Canvas OtherGamesPrefab()
    {
        Canvas c = UIScreen("OtherGamesMenu", "OtherGamesMenu");
        Label("Title", c.transform, "more_games");
        Btn("BackButton", c.transform, "back");
        c.gameObject.With<OtherGamesMenu>();
        return Prefab(c);
    }

    static Canvas OptionsMenuPrefab()
    {
        Canvas c = UIScreen("OptionsMenu", "OptionsMenu");
        Transform t = c.transform;
        Label("Title", t, "options_title");
        OptionsMenu o = c.gameObject.With<OptionsMenu>();
        o.adsButton = Btn("NoAdsButton", t, "no_ads");
        o.levelButton = Btn("LevelButton", t);
        o.levelText = o.levelButton.GetComponentInChildren<Text>();
        // The options menu takes the same four level sprites and colours as the game-over menu.
        o.buttons = Sprites("LevelButton", 4);
        o.buttonColors = levelColors;
        o.soundButton = Btn("SoundButton", t, "sound");
        o.soundOn = new Sprite("SoundOn");
        o.soundOff = new Sprite("SoundOff");
        o.vibrationButton = Btn("VibrationButton", t, "vibration");
        o.vibrationOn = new Sprite("VibrationOn");
        o.vibrationOff = new Sprite("VibrationOff");
        o.levelButtonText = Label("DifficultyText", t);
        o.playMoreButton = Btn("PlayMoreButton", t, "more_games").gameObject;
        Btn("RestoreButton", t, "restore_purchases");
        Btn("AboutButton", t, "about");
        Btn("LearnButton", t, "learn");
        Btn("BackButton", t, "back");

        Canvas learn = UIScreen("LearnMenu");
        learn.gameObject.With<LearnMenu>(l =>
        {
            // The learn menu shows six pages through one Page image, with arrows and two localized
            // texts.
            l.pages = Sprites("LearnPage", 6);
            l.mainPage = Go("Page", learn.transform, ui: true);
            l.mainPage.With<Image>();
            l.rightArrow = Btn("RightArrow", learn.transform).gameObject;
            l.leftArrow = Btn("LeftArrow", learn.transform).gameObject;
            l.text1 = Label("Text1", learn.transform, "learn_text_1");
            l.text2 = Label("Text2", learn.transform, "learn_text_2");
            l.garbageText = Label("GarbageText", learn.transform);
        });
        o.learnMenu = Prefab(learn.gameObject);
        o.playMore = OtherGamesPrefab().gameObject;

        Canvas about = UIScreen("AboutMenu");
        about.gameObject.With<AboutMenu>(a => { a.appTitle = Label("AppTitle", about.transform); a.contactText = Label("Contact", about.transform); });
        Btn("BackButton", about.transform, "back");
        // The about menu, the learn menu and a second other-games menu are prefabs held by the
        // options menu.
        o.aboutPopup = Prefab(about.gameObject);
        return Prefab(c);
    }
}
