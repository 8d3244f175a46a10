// The scenes the editor would hold, built as objects: every object, component and field the game's scripts
// look up or read (their Find paths, GetChild indexes and inspector fields). No art: blank placeholders.
// Build order: 0 LoadingScene (with the persistent objects at the first start), 1 MainMenu, 2.. Level1..LevelN.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Set by LoadingScene on its first build and cleared by Boot, so the persistent objects are
    /// made once per Boot however often scene 0 is loaded again.
    /// </summary>
    static bool booted;
    /// <summary>
    /// One entry per world node of the WorldLevelStarsPoints resource, holding that world's level
    /// count; its length decides how many LevelN scenes are registered and how many worlds the main
    /// menu builds.
    /// </summary>
    static int[] levelsPerWorld;
    /// <summary>
    /// The English word list with spaces taken out, indexed by HiddenObject's i; each level builds
    /// one hidden object per entry.
    /// </summary>
    static string[] objectNames;
    /// <summary>
    /// Each name becomes a button under LanguageSelect's ScrollContent, with a "Selected" child
    /// (off) and a "&lt;name&gt;Text" label, in this order.
    /// </summary>
    static readonly string[] languages = { "English", "French", "German", "Russian", "Italian", "Spanish", "Portuguese", "Turkish", "Dutch", "Danish", "Finnish", "Swedish", "Serbian", "Indonesian", "Ukrainian" };

    // Fresh engine, prefs from prefsFile, the scenes registered, scene 0 loaded.
    public static void Boot(string prefsFile, Action<string> report = null)
    {
        EngineHost.Reset();
        EngineHost.prefsFile = prefsFile;
        // Removing before adding keeps a second Boot with the same method from printing each
        // report twice: delegates made from the same static method compare equal, so the removal
        // finds the earlier one.
        if (report != null) { EngineHost.Report -= report; EngineHost.Report += report; } // Reset keeps subscribers
        booted = false;
        // Each world node's level count is the number of comma-separated entries in its "types"
        // attribute: types="a,b,c" gives that world 3 levels. A node without the attribute throws
        // here, before any scene is registered.
        levelsPerWorld = Xml("WorldLevelStarsPoints").SelectNodes("levelstarspoints/world").Cast<XmlNode>().Select(n => n.Attributes["types"].Value.Split(',').Length).ToArray();
        // A word such as "Tea Cup" becomes the object name "TeaCup"; the order of the word nodes
        // is the index that HiddenObject and translationIndex use.
        objectNames = Xml("Languages/en").SelectNodes("language/word").Cast<XmlNode>().Select(n => n.InnerText.Replace(" ", "")).ToArray();
        EngineHost.RegisterScene("LoadingScene", LoadingScene);
        EngineHost.RegisterScene("MainMenu", MainMenu);
        for (int w = 1; w <= levelsPerWorld.Length; w++)
        {
            // A copy per pass: the lambda would otherwise capture the for loop's single variable,
            // and every LevelN would build world levelsPerWorld.Length + 1.
            int world = w;
            EngineHost.RegisterScene("Level" + w, () => Level(world));
        }
        // Nothing is built until this load runs the registered LoadingScene builder.
        EngineHost.LoadScene("LoadingScene");
    }

    static XmlDocument Xml(string resource)
    {
        XmlDocument doc = new XmlDocument();
        // The resource has to be a TextAsset holding XML: a missing one leaves null and .text
        // throws NullReferenceException, and malformed text makes LoadXml throw XmlException.
        doc.LoadXml(((TextAsset)Resources.Load(resource)).text);
        return doc;
    }

    // ---- building helpers ----

    // The object at path below parent (a new root when parent is null), made along the way where missing.
    public static GameObject N(GameObject parent, string path)
    {
        // Walks the path one name at a time from parent, each part through transform.Find on the
        // object reached so far.
        GameObject go = parent;
        foreach (string part in path.Split('/'))
        {
            // With a null parent the first part is never looked up, so N(null, "X") makes a new
            // root on each call; only names below an object are reused. Example: N(canvas, "A/B")
            // twice gives one A with one B.
            Transform t = go == null ? null : go.transform.Find(part);
            if (t != null) { go = t.gameObject; continue; }
            GameObject child = new GameObject(part);
            // worldPositionStays false keeps the new child's local position at zero under its
            // parent.
            if (go != null) child.transform.SetParent(go.transform, false);
            go = child;
        }
        return go;
    }

    // Component T on the object at path (added unless there).
    public static T C<T>(GameObject parent, string path) where T : Component
    {
        // A null path puts the component on parent itself; otherwise the path is found or made
        // first, so two calls with one path share an object (a Text and an Animator on TimerText,
        // a RawImage and a BoxCollider2D on ScenePartImage).
        GameObject go = path == null ? parent : N(parent, path);
        T c = go.GetComponent<T>();
        // Repeated calls return the component already there instead of adding a second one.
        return c != null ? c : go.AddComponent<T>();
    }

    static Text Txt(GameObject parent, string path) { return C<Text>(parent, path); }

    /// <summary>
    /// Returns the object so that turning it off chains into an assignment, as in soundOff =
    /// Off(N(...)).
    /// </summary>
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    static Sprite Art(string name, int w = 64, int h = 64)
    {
        // A blank texture of w by h pixels, with the sprite covering all of it and its pivot at
        // the centre.
        Sprite s = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        // The name is what Program's Info prints after "sprite=", which keeps objects apart in
        // show output.
        s.name = name;
        return s;
    }

    static AudioSource Sound(GameObject parent, string name, bool loop = false)
    {
        // The source sits on a new child named like its clip, e.g. SoundManager/ButtonClick.
        AudioSource source = C<AudioSource>(parent, name);
        source.clip = Clip(name);
        source.loop = loop;
        return source;
    }

    static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); } // a silent second

    static Camera Cam(string name, Rect rect)
    {
        // A null parent makes each camera its own root, named by name; every camera gets the same
        // size and placement, and only rect differs.
        Camera cam = C<Camera>(null, name);
        cam.orthographic = true;
        cam.orthographicSize = 5.1f;
        cam.rect = rect;
        // At z = -10 the camera is in front of the objects built at z = 0.
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static void Pos(GameObject go, float x, float y) { go.transform.localPosition = new Vector3(x, y, 0); }

    static GameObject Popup(GameObject canvas, string name, string body, params string[] buttons)
    {
        // Each popup gets its own tree under canvas, so several popups can use one body name such
        // as "RatePopup" without sharing objects.
        GameObject popup = N(canvas, name);
        Txt(popup, "AnimationHolder/" + body + "/Header/TextLevel");
        Txt(popup, "AnimationHolder/" + body + "/TextHolder/Text");
        // Every button is a child of the body with its own Text label.
        foreach (string b in buttons) Txt(popup, "AnimationHolder/" + body + "/" + b + "/Text");
        return popup;
    }

    // A holder (off) whose first child "AnimationHolder" animates a "+N"/"-N" text.
    static GameObject CoinsAnimation(GameObject parent, string name)
    {
        GameObject holder = N(parent, name);
        // AnimationHolder is made first, so it is the holder's child 0 and TextNumber goes below
        // it.
        C<Animator>(holder, "AnimationHolder");
        Txt(holder, "AnimationHolder/TextNumber");
        return Off(holder);
    }

    // ---- scene 0: LoadingScene ----

    static void LoadingScene()
    {
        // Later loads of scene 0 skip this block and add only the camera and the LoadingScene
        // script.
        if (!booted)
        {
            booted = true;
            GameObject globals = N(null, "GlobalVariables"); // first: its Awake reads the settings the others use
            globals.AddComponent<GlobalVariables>();
            globals.AddComponent<TipsManager>();
            globals.AddComponent<NotificationsManager>();
            N(null, "ZenvirixCMS").AddComponent<ZenvirixCMS>();
            N(null, "LanguageManager").AddComponent<LanguageManager>();
            GameObject sounds = N(null, "SoundManager");
            SoundManager sm = sounds.AddComponent<SoundManager>();
            // Each SoundManager field gets its own child source under SoundManager, named after
            // its clip; only the two music sources loop.
            sm.buttonClick = Sound(sounds, "ButtonClick"); sm.addCoins = Sound(sounds, "AddCoins");
            sm.hintClicked = Sound(sounds, "HintClicked"); sm.hintInactive = Sound(sounds, "HintInactive");
            sm.correctClick = Sound(sounds, "CorrectClick"); sm.wrong = Sound(sounds, "Wrong");
            sm.lastFiveSeconds = Sound(sounds, "LastFiveSeconds"); sm.levelFinished = Sound(sounds, "LevelFinished");
            sm.winStar = Sound(sounds, "WinStar"); sm.levelSelected = Sound(sounds, "LevelSelected");
            sm.levelUnlock = Sound(sounds, "LevelUnlock"); sm.lockedWorldClick = Sound(sounds, "LockedWorldClick");
            sm.menuMusic = Sound(sounds, "MenuMusic", true); sm.gameplayMusic = Sound(sounds, "GameplayMusic", true);
            N(null, "CrossPromotion").AddComponent<CrossPromotion>();
            N(null, "AssetBundleManager").AddComponent<AssetBundleManager>();
        }
        MainCamera();
        // The LoadingScene script is on its own root, added once the persistent objects and the
        // camera exist.
        N(null, "LoadingScene").AddComponent<LoadingScene>();
    }

    static Camera MainCamera()
    {
        Camera cam = Cam("Main Camera", new Rect(0, 0, 1, 1));
        // Camera.main finds this camera by the tag, and OnScreen and Info in Program use it to
        // turn world points into screen points; the other cameras of a level are untagged.
        cam.gameObject.tag = "MainCamera";
        return cam;
    }

    // ---- scene 1: MainMenu ----

    static void MainMenu()
    {
        MainCamera();
        GameObject canvas = N(null, "Canvas");
        // MenuManager sits on the Canvas root, whose name also makes OnScreen treat everything
        // below it as screen pixels.
        MenuManager menu = canvas.AddComponent<MenuManager>();

        GameObject main = N(canvas, "MainMenu");
        Txt(main, "AnimationHolder/LogoHolder/AnimationHolder/HiddenObjectLogoText/TextHiddenObject");
        Txt(main, "AnimationHolder/LogoHolder/AnimationHolder/HiddenObjectLogoText/TextName");
        Txt(main, "AnimationHolder/StartButton/Text");
        GameObject promo = N(main, "AnimationHolder/CrossPromotionHolder");
        Txt(promo, "AnimationHolder/CrossPromotionBodyHolder/HeaderHolder/HeaderImage/TextFreeSimilarGame");
        // StartCrossPromotion goes on the promo holder itself (null path), and its appsHolder is
        // the three-slot transform built by Apps.
        C<StartCrossPromotion>(promo, null).appsHolder = Apps(promo, "AnimationHolder/CrossPromotionBodyHolder/AppsHolder");

        GameObject levelSelect = N(canvas, "LevelSelect");
        GameObject ls = N(levelSelect, "AnimationHolder");
        Txt(ls, "FacebookLikeButton/TextLike");
        Txt(ls, "FacebookLikeButton/Text+Coins");
        N(ls, "AddCoinsButton");
        Text coins = Txt(ls, "CoinsHolder/TextCoins");
        GameObject worldLevel = N(ls, "WorldLevelHolder");
        Animator worldLevelAnimator = C<Animator>(worldLevel, null);
        C<ScrollRect>(worldLevel, "WorldsScrollRect");
        GameObject worlds = N(worldLevel, "WorldsScrollRect/WorldsObjectHolder");
        // Only the world list's snap controller is vertical; the per-world level lists keep the
        // default.
        C<ScrollRectSnapController>(worlds, null).vertical = true;
        Sprite[] thumbnails = new Sprite[levelsPerWorld.Length];
        for (int w = 1; w <= levelsPerWorld.Length; w++)
        {
            // One thumbnail sprite per world at index w - 1, passed to the LevelSelectManager
            // below.
            thumbnails[w - 1] = Art("World" + w);
            GameObject world = N(worlds, "World" + w);
            // Worlds stack downward 400 units apart: World1 at y 0, World3 at y -800.
            Pos(world, 0, -400 * (w - 1));
            C<Animator>(world, null);
            // Both the Unlocked and the Locked variant get an image and a header, so either can be
            // shown for any world.
            foreach (string s in new[] { "Unlocked", "Locked" })
            {
                C<Image>(world, s + "/WorldMask/WorldImage");
                Txt(world, s + "/Header/TextWorld");
            }
            Txt(world, "Unlocked/StarHolder/TextStarNumber");
            Txt(world, "Locked/TextHolder/TextStarsNumber");
        }
        for (int w = 1; w <= levelsPerWorld.Length; w++)
        {
            // One level list per world, named World<w>ScrollRect beside WorldsScrollRect under
            // WorldLevelHolder, and left off after it is built.
            GameObject rect = N(worldLevel, "World" + w + "ScrollRect");
            C<ScrollRect>(rect, null);
            GameObject list = N(rect, "ScrollObjectHolder");
            C<ScrollRectSnapController>(list, null);
            // The native ad is built before the level buttons, so it is the list's child 0 and
            // Level1 is child 1.
            NativeAd(list);
            // levelsPerWorld[w - 1] buttons: a world whose types attribute has 3 entries gets
            // Level1..Level3.
            for (int l = 1; l <= levelsPerWorld[w - 1]; l++) LevelButton(list, l);
            Off(rect);
        }

        GameObject settings = N(canvas, "Settings");
        Txt(settings, "AnimationHolder/Image/Text");
        Txt(settings, "AnimationHolder/LanguageSelectButton/Text");
        GameObject notifications = N(settings, "AnimationHolder/NotificationButton");
        C<Image>(notifications, null);
        Txt(notifications, "TextON");
        Txt(notifications, "TextOFF");
        C<Button>(settings, "AnimationHolder/ResetTutorialsButton");
        Txt(settings, "AnimationHolder/ResetTutorialsButton/ResetText");
        // The off icons start inactive; their objects are handed to LevelSelectManager below.
        GameObject soundOff = Off(N(settings, "AnimationHolder/SoundButton/SoundOffIcon"));
        GameObject musicOff = Off(N(settings, "AnimationHolder/MusicButton/MusicOffIcon"));

        GameObject language = N(canvas, "LanguageSelect");
        Txt(language, "AnimationHolder/Image/Text");
        GameObject languageButtons = N(language, "AnimationHolder/Scroll/ScrollContent");
        foreach (string l in languages)
        {
            // Selected is off for every language, so no button starts marked.
            Off(N(languageButtons, l + "/Selected"));
            Txt(languageButtons, l + "/" + l + "Text");
        }

        GameObject character = N(canvas, "CrossPromotionCharacter");
        foreach (string t in new[] { "TextHolderTutorial/Text", "YesButton/Text", "NoButton/Text" }) Txt(character, "AnimationHolder/" + t);
        GameObject exitPromo = N(canvas, "CrossPromoMenu");
        Txt(exitPromo, "AnimationHolder/Image/Text");
        C<ExitCrossPromotion>(exitPromo, null).appsHolder = Apps(exitPromo, "AnimationHolder/AppsHolder");

        GameObject rate = Popup(canvas, "Rate", "RatePopup", "RateButton", "LaterButton");
        for (int i = 1; i <= 5; i++) C<Image>(rate, "AnimationHolder/RatePopup/StarsHolder/Star" + i + "Holder/Star" + i).color = Color.black;
        // NoInternetConnection, DownloadProgressBar and VideoNotAvailable reuse the RatePopup body
        // name in their own trees; DownloadProgressBar has no buttons.
        GameObject noInternet = Popup(canvas, "NoInternetConnection", "RatePopup", "OKButton");
        GameObject downloading = Popup(canvas, "DownloadProgressBar", "RatePopup");
        GameObject watchVideo = Popup(canvas, "WatchVideo", "WatchVideoPopup", "DontWatchVideoButton", "WatchVideoButton");
        GameObject videoNotAvailable = Popup(canvas, "VideoNotAvailable", "RatePopup", "OKButton");
        GameObject clickBlocker = Off(N(canvas, "ClickBlocker"));
        GameObject loading = N(canvas, "LoadingHolder");
        C<Animator>(loading, "LoadingAnimation");
        Off(loading);
        GameObject plusCoins = CoinsAnimation(canvas, "PlusCoinsHolder");

        // MenuManager's list, with main as the current menu; every entry is built above under this
        // canvas.
        menu.menus = new[] { main, levelSelect, settings, language, character, exitPromo, rate, noInternet, downloading, watchVideo, videoNotAvailable };
        menu.currentMenu = main;

        LevelSelectManager m = N(null, "LevelSelectManager").AddComponent<LevelSelectManager>(); // after the lists it reads
        // Each field points at an object built above in this scene, set right after AddComponent.
        m.worldsScrollRectHolder = worlds;
        m.levelsScrollRectsHolder = worldLevel;
        m.clickBlocker = clickBlocker;
        m.worldLevelAnimator = worldLevelAnimator;
        m.loadingHolder = loading;
        m.soundOffIcon = soundOff;
        m.musicOffIcon = musicOff;
        m.downloadingPopup = downloading;
        m.noConnectionPopup = noInternet;
        m.crossPromotionPanel = exitPromo;
        m.ratePopup = rate;
        m.watchVideoPopup = watchVideo;
        m.videoNotAvailablePopup = videoNotAvailable;
        m.notificationsButton = notifications;
        m.plusCoinsHolder = plusCoins;
        m.languageButtonsHolder = languageButtons;
        m.menuManager = menu;
        m.coinsNumber = coins;
        m.ListaThumbnailovaZaSvetove = thumbnails;
    }

    // The maker's other apps: a slot each with its name.
    static Transform Apps(GameObject parent, string path)
    {
        // Slots App1..App3, each with an AppName Text.
        GameObject apps = N(parent, path);
        for (int i = 1; i <= 3; i++) Txt(apps, "App" + i + "/AppName");
        return apps.transform;
    }

    // A world's level list starts with the native ad: the Audience Network ad (child 0), the maker's own app (child 1).
    static void NativeAd(GameObject list)
    {
        GameObject holder = N(list, "NativeAdHolder");
        // The ad script sits on the holder, and its fields point into the two children built next.
        FacebookNativeAd ad = C<FacebookNativeAd>(holder, null);
        GameObject fb = N(holder, "FacebookAd");
        ad.title = Txt(fb, "Title");
        ad.iconImage = C<Image>(fb, "Icon");
        ad.coverImage = C<Image>(fb, "Cover");
        ad.callToActionButton = C<Button>(fb, "CallToActionButton");
        ad.callToAction = Txt(fb, "CallToActionButton/CallToAction");
        GameObject own = N(holder, "ZenvirixAd");
        ad.zenvirixAdIcon = C<RawImage>(own, "Icon");
        ad.zenvirixAdTitle = Txt(own, "Title");
        Txt(own, "ButtonInstall/ActionText");
        ad.dualAd = true;
        ad.loadOnAwake = true;
        // Both ad children start off, after their fields have been set.
        Off(fb);
        Off(own);
    }

    static void LevelButton(GameObject list, int l)
    {
        // Level buttons lie in a row 600 apart: Level1 at x 600, Level2 at 1200.
        GameObject level = N(list, "Level" + l);
        Pos(level, 600 * l, 0);
        C<Animator>(level, null);
        // Unlocked and Locked each carry a LevelImage and a header TextLevel, so either variant
        // can be shown.
        GameObject unlocked = N(level, "Unlocked");
        C<Image>(unlocked, "LevelMask/LevelImage");
        Txt(unlocked, "Header/TextLevel");
        Txt(unlocked, "StarNumberBG/TextLevel");
        // Five empty star images per level; Info shows fill=0.00 for them because it prints a fill
        // only when it is below 1.
        for (int s = 1; s <= 5; s++) C<Image>(unlocked, "StarsHolder/Star" + s + "Holder/Star" + s).fillAmount = 0;
        Txt(unlocked, "PointsToNextStarBG/PointsToNextStarBG2/TextPointsToNextStar");
        Txt(unlocked, "PointsToNextStarBG/PointsToNextStarBG2/NumberBG/TextPointsToNextStarNumber");
        Txt(unlocked, "ButtonPlay/TextPlay");
        GameObject locked = N(level, "Locked");
        C<Image>(locked, "LevelMask/LevelImage");
        Txt(locked, "Header/TextLevel");
        Txt(locked, "TextHolder/TextStarsNumber");
    }

    // ---- scenes 2..: LevelN ----

    static void Level(int world)
    {
        // Three root cameras are made; only this one is tagged and gets CameraZoom.
        Camera main = MainCamera();
        main.gameObject.AddComponent<CameraZoom>();
        // Viewport rect (0.5, 0, 0.5, 1) is the right half of the screen.
        GameObject differenceCamera = Cam("FindTheDifferenceCamera", new Rect(0.5f, 0, 0.5f, 1)).gameObject;
        Camera textureCamera = Cam("TextureRenderCamera", new Rect(0, 0, 1, 1));
        // Renders into a 1080 by 1080 texture with a 24-bit depth buffer instead of the screen.
        textureCamera.targetTexture = new RenderTexture(1080, 1080, 24);

        // The scene: a background the size of the full view, 40 hidden objects over it, sounds, water.
        GameObject scene = N(null, "SceneHolder");
        N(scene, "BackgroundHolder/BackgroundImage"); // CameraZoom gives it a collider the size of the view
        GameObject objects = N(scene, "ObjectsHolder");
        // Slot i takes name (i + 7 * (world - 1)) modulo the count: with 40 names, world 2 puts
        // name 7 in slot 0 and name 6 in slot 39. x runs -6.125 + 1.75 * (i % 8), from -6.125 to
        // 6.125; y steps 3.6, 1.8, 0, -1.8, -3.6 by row i / 8, wrapping after five rows.
        for (int i = 0; i < objectNames.Length; i++) // each world's scene has them in other places
        {
            // 8 columns x 5 rows, each within the flashlight's reach of a view the zoomed camera can pan to
            HiddenObject(objects, (i + 7 * (world - 1)) % objectNames.Length, -6.125f + 1.75f * (i % 8), 3.6f - 1.8f * (i / 8 % 5));
        }
        // The second N finds the holder made by the first, so Birds and Wind are sibling sources
        // under one AmbientSoundsHolder, each with an ObjectSound on the source's own object.
        C<ObjectSound>(Sound(N(scene, "AmbientSoundsHolder"), "Birds").gameObject, null).timeDelay = 25;
        C<ObjectSound>(Sound(N(scene, "AmbientSoundsHolder"), "Wind").gameObject, null).timeDelay = 40;
        GameObject water = N(scene, "Water");
        Pos(water, 0, -4.6f);
        // The MeshRenderer is what Info reads for the water's offset= output.
        C<MeshRenderer>(water, null);
        WaterScript waves = C<WaterScript>(water, null);
        waves.WaveSpeedX = 0.05f;
        waves.WaveSpeedY = 0.02f;
        GameObject flashLightHolder = N(scene, "FlashLightHolder");
        // FlashLightControler goes on a FlashLight child; the holder itself is handed to
        // GameplayManager.
        C<FlashLightControler>(flashLightHolder, "FlashLight");

        // The overlay canvas (its positions are screen points): the menus and everything the gameplay shows.
        GameObject canvas = N(null, "ScenePrefab/Canvas");
        // The canvas is centred on the screen; OnScreen treats its descendants as already in
        // pixels because an ancestor is named Canvas.
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        MenuManager menu = canvas.AddComponent<MenuManager>();
        GameObject hud = N(canvas, "GameplayPanel");
        GameObject listHolder = N(hud, "HiddenObjectsHolderInterface");
        GameObject hint = N(hud, "HintButton");
        C<Button>(hint, null);
        C<Image>(hint, "HintIcon");
        Image hintProgress = C<Image>(hint, "HintProgress");
        // The hint progress starts empty, so Info shows fill=0.00 on it.
        hintProgress.fillAmount = 0;
        C<Image>(hud, "BonusHolder/BonusProgressBG");
        Image bonus = C<Image>(hud, "BonusHolder/BonusProgress");
        Timer timer = C<Timer>(hud, "TimerHolder");
        // Timer is on TimerHolder, and its timer field is the TimerText below it, which also gets
        // an Animator on the next line.
        timer.timer = Txt(hud, "TimerHolder/TimerText");
        C<Animator>(hud, "TimerHolder/TimerText");
        C<Image>(hud, "FindTheDifferenceFrameHolder/BonusProgress");
        Text differenceText = Txt(hud, "FindTheDifferenceFrameHolder/FindTheDifferenceText");
        N(hud, "ScenePartsHolder");
        GameObject hintHolder = N(hud, "HintHolder");
        C<Animator>(hintHolder, "HintAnimation");
        // Local x -2200 from the canvas centre lies past the left edge of its 1920-wide rect,
        // whose half width is 960.
        Pos(hintHolder, -2200, 0);
        GameObject differenceHint = N(hud, "FindTheDifferenceHintHolder");
        C<Animator>(differenceHint, "HintAnimation");
        Text readyText = Txt(hud, "CountdownHolder/ReadyText");
        Text goText = Txt(hud, "CountdownHolder/GoText");
        // Six hit holders, each with an X text and a points text under its AnimationHolder; the
        // misses (4) and found markers (16) get only the AnimationHolder.
        GameObject[] hits = Pool(N(hud, "HitPool"), "ObjectHitHolder", 6, h => { Txt(h, "AnimationHolder/PointsTextHolder/XText"); Txt(h, "AnimationHolder/PointsTextHolder/PointsText"); });
        GameObject[] misses = Pool(N(hud, "MissPool"), "ObjectMissHolder", 4, null);
        GameObject[] found = Pool(N(hud, "FoundPool"), "FindTheDifferenceFoundHolder", 16, null);
        GameObject mosaic = N(hud, "MosaicGameHolder/MosaicGamePanelHolder");
        for (int i = 1; i <= 9; i++)
        {
            GameObject piece = N(mosaic, "Pieces/Piece" + i);
            C<RawImage>(piece, null);
            C<Button>(piece, null);
            // A 3 by 3 grid 300 apart from (660, 840): Piece1 is top left and Piece5 lands at
            // (960, 540).
            piece.transform.position = new Vector3(660 + 300 * ((i - 1) % 3), 840 - 300 * ((i - 1) / 3), 0);
        }
        C<MosaicGameManager>(mosaic, null);
        GameObject cards = N(hud, "CardGamePanelHolder");
        Sprite[] faces = new Sprite[6];
        for (int i = 1; i <= 12; i++)
        {
            GameObject card = N(cards, "Cards/Card" + i);
            C<Button>(card, null);
            C<Image>(card, "Face");
            // A 4 by 3 grid from (510, 840): Card6 is column 1, row 1, at (810, 540).
            card.transform.position = new Vector3(510 + 300 * ((i - 1) % 4), 840 - 300 * ((i - 1) / 4), 0);
            // Only six face sprites are made for the twelve cards; the array goes to
            // MemoryGameManager.
            if (i <= 6) faces[i - 1] = Art("CardFace" + i);
        }
        C<MemoryGameManager>(cards, null).cardFaces = faces;
        GameObject memoryInterface = N(hud, "MemoryGameInterfaceHolder");
        GameObject soundOff = Off(N(hud, "SoundButton/SoundOffIcon"));
        GameObject musicOff = Off(N(hud, "MusicButton/MusicOffIcon"));

        GameObject pause = N(canvas, "PausePanel");
        Txt(pause, "PauseText");
        Text counter = Txt(pause, "CounterText");
        C<Animator>(pause, "CounterText");
        GameObject continueHolder = N(pause, "ContinueButton"); // shown after a forced pause's countdown
        Txt(continueHolder, "Text");
        Off(continueHolder);
        GameObject pauseButtons = N(pause, "PauseButtonsHolder");
        Txt(pauseButtons, "ResumeButton/Text");
        Txt(pauseButtons, "QuitButton/Text");

        GameObject finish = N(canvas, "LevelFinish");
        GameObject body = N(finish, "AnimationHolder/PopupFinishBody");
        Txt(body, "PointsWonHolder/TextPointsWon");
        Text score = Txt(body, "PointsWonHolder/TextScore");
        GameObject wood = N(body, "CoinsAndsStarsHolder/WoodenPart");
        Txt(wood, "CoinsRewardBG/TextHolderC/Text");
        Text coins = Txt(wood, "CoinsRewardBG/NumberHolderC/TextNumber");
        Txt(wood, "PointsToNextStarHolder/TextHolderP/Text");
        Text pointsLeft = Txt(wood, "PointsToNextStarHolder/NumberHolderP/TextNumber");
        Off(N(wood, "FiveStarsHolder"));
        Text starsText = Txt(body, "CoinsAndsStarsHolder/StarsCollectedText");
        Image[] stars = new Image[5];
        GameObject[] particles = new GameObject[5];
        for (int s = 1; s <= 5; s++)
        {
            stars[s - 1] = C<Image>(body, "StarsHolder/Star" + s + "Holder/Star" + s);
            // Each finish star starts empty, with its particles off.
            stars[s - 1].fillAmount = 0;
            particles[s - 1] = Off(N(body, "StarsHolder/Star" + s + "Holder/Particles"));
        }
        GameObject finishContinue = N(body, "ContinueButton");
        Txt(finishContinue, "Text");
        // The finish screen's continue button starts off, like the fill-star holder below.
        Off(finishContinue);
        GameObject fillStar = N(body, "FillStarHolder");
        C<Animator>(fillStar, null);
        Txt(fillStar, "FillStarText");
        Txt(fillStar, "FillStarPriceText");
        C<Button>(fillStar, "FillStarButton");
        Off(fillStar);
        C<Animator>(body, "DoubleCoinsHolder");
        Txt(body, "DoubleCoinsHolder/DoubleCoinsText");
        // N finds the DoubleCoinsHolder made two lines up, so this turns that same object off
        // after its Animator and text are added.
        Off(N(body, "DoubleCoinsHolder"));
        CoinsAnimation(body, "+CoinsHolder");
        CoinsAnimation(body, "-CoinsHolder");

        // The level builds its own WatchVideo and VideoNotAvailable popups, apart from the main
        // menu's.
        GameObject watchVideo = Popup(canvas, "WatchVideo", "WatchVideoPopup", "DontWatchVideoButton", "WatchVideoButton");
        GameObject videoNotAvailable = Popup(canvas, "VideoNotAvailable", "RatePopup", "OKButton");
        GameObject plusCoins = CoinsAnimation(canvas, "PlusCoinsHolder");
        GameObject minusCoins = CoinsAnimation(canvas, "MinusCoinsHolder");
        GameObject loading = N(canvas, "LoadingHolder");
        C<Animator>(loading, "LoadingAnimation");
        Off(loading);
        // The level's MenuManager list, with the HUD as the current menu; pause, finish and popups
        // all sit on the same canvas.
        menu.menus = new[] { hud, pause, finish, watchVideo, videoNotAvailable };
        menu.currentMenu = hud;

        // GameplayManager is its own root, made last so that every field below points at an object
        // that already exists.
        GameplayManager g = N(null, "GameplayManager").AddComponent<GameplayManager>();
        g.menuManager = menu;
        g.pausePanel = pause;
        g.pauseButtonsHolder = pauseButtons;
        g.continueButtonHolder = continueHolder;
        g.pauseCounterText = counter;
        g.gameOverPanel = finish;
        g.watchVideoPanel = watchVideo;
        g.videoNotAvailablePanel = videoNotAvailable;
        g.loadingHolder = loading;
        g.hiddenObjectsHolderInterface = listHolder.transform;
        g.hintButtonAnimator = C<Animator>(hint, null);
        g.hintProgressImage = hintProgress;
        g.hintHolder = hintHolder;
        g.findTheDifferenceHintHolder = differenceHint;
        g.findTheDifferenceText = differenceText;
        g.bonusPointsTimeBar = bonus;
        g.timeAttackTimerHolder = timer;
        g.readyText = readyText;
        g.goText = goText;
        g.plusCoinsHolder = plusCoins;
        g.minusCoinsHolder = minusCoins;
        g.soundOffIcon = soundOff;
        g.musicOffIcon = musicOff;
        g.gameOverScoreText = score;
        g.gameOverStarsCollectedText = starsText;
        g.collectedCoinsText = coins;
        g.pointsLeftForNextStar = pointsLeft;
        g.levelFinishedStars = stars;
        g.levelStarFinishParticles = particles;
        g.fillStarInterfaceHolder = fillStar;
        g.finishContinueButton = finishContinue;
        g.hitGraphicsPool = hits;
        g.missGraphicsPool = misses;
        g.findTheDifferencePool = found;
        // The three prefabs are separate roots, built here and passed through
        // EngineHost.MakePrefab before GameplayManager gets them.
        g.tutorialPrefab = TutorialPrefab();
        g.hiddenObjectInterfacePrefab = ListItemPrefab();
        g.scenePartPrefab = ScenePartPrefab();
        g.transparentSprite = Art("Transparent");
        g.mosaicGameHintIcon = Art("MosaicHintIcon");
        g.flashLightHolder = flashLightHolder;
        g.findTheDifferenceCamera = differenceCamera;
        g.textureRenderCamera = textureCamera.gameObject;
        g.mosaicGamePanelHolder = mosaic;
        g.cardGamePanelHolder = cards;
        g.memoryGameInterfaceHolder = memoryInterface;
        g.halfScreenWidth = 5.1f * 16 / 9; // half the full view's width in world units: the second picture's offset
    }

    // A hidden object: AnimationHolder (Animator) with ObjectSprite (its collider, off until listed), Pivot,
    // AudioHolder and ParticlesHolder.
    static void HiddenObject(GameObject holder, int i, float x, float y)
    {
        // i is the rotated index from Level, so the name and translationIndex come from the same
        // word.
        string name = objectNames[i];
        GameObject o = N(holder, name);
        Pos(o, x, y);
        ObjectProperties p = C<ObjectProperties>(o, null);
        p.objectName = name;
        p.translationIndex = i;
        // Width is always 64; every fifth index (4, 9, 14, ...) gets height 40, so those sprites
        // are not square.
        p.objectSprite = Art(name, 64, i % 5 == 4 ? 40 : 64);
        // Every fourth index (3, 7, 11, ...) is not a silhouette; the rest are.
        p.isSilhouette = i % 4 != 3;
        p.animator = C<Animator>(o, "AnimationHolder");
        BoxCollider2D box = C<BoxCollider2D>(o, "AnimationHolder/ObjectSprite");
        box.size = new Vector2(1.2f, 1.2f);
        // The 1.2 by 1.2 collider starts disabled; Program's TapObject picks only enabled
        // colliders, so until one is turned on it taps the object's position instead.
        box.enabled = false;
        // 0.6 is half the collider's 1.2 height, which puts Pivot at the collider's top edge.
        N(o, "AnimationHolder/Pivot").transform.localPosition = new Vector3(0, 0.6f, 0);
        AudioSource audio = C<AudioSource>(o, "AnimationHolder/AudioHolder");
        C<ParticleSystem>(o, "AnimationHolder/ParticlesHolder");
        // Indexes 1, 21, 41, ... get an idle clip, also set as the AudioHolder's clip, with an
        // idleSoundPlayTimeDelay of 20.
        if (i % 20 == 1) // a clock... makes a noise now and then
        {
            p.soundIdle = Clip(name + "Idle");
            p.idleSoundPlayTimeDelay = 20;
            audio.clip = p.soundIdle;
        }
        // Indexes 5, 15, 25, ... get a click clip; the others keep none.
        if (i % 10 == 5) p.soundClick = Clip(name + "Click");
    }

    static GameObject[] Pool(GameObject parent, string name, int n, Action<GameObject> build)
    {
        GameObject[] pool = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            // new GameObject instead of N: N would find the first item by its shared name and
            // reuse it, leaving one object instead of n.
            GameObject item = new GameObject(name);
            item.transform.SetParent(parent.transform, false);
            C<Animator>(item, "AnimationHolder");
            if (build != null) build(item);
            // Each item starts off.
            pool[i] = Off(item);
        }
        return pool;
    }

    // The tutorial: its first child (off until shown) holds the text and the button that calls CloseTutorial.
    static GameObject TutorialPrefab()
    {
        GameObject t = N(null, "Tutorial");
        t.AddComponent<TutorialManager>();
        // The button is built before TutorialHolder is turned off; N on the next line finds that
        // same holder again instead of making another.
        C<Button>(t, "TutorialHolder/OkButton");
        Off(N(t, "TutorialHolder"));
        EngineHost.MakePrefab(t);
        return t;
    }

    // The list's item: ImageMask/Image (child 0) for pictures, the Text (child 1) for words.
    static GameObject ListItemPrefab()
    {
        GameObject item = N(null, "HiddenObjectInterface");
        item.AddComponent<Animator>();
        // Making ImageMask before Text is what gives them child indexes 0 and 1.
        C<RectTransform>(item, "ImageMask/Image").sizeDelta = new Vector2(80, 80);
        C<Image>(item, "ImageMask/Image");
        Txt(item, "Text");
        EngineHost.MakePrefab(item);
        return item;
    }

    // A part of the scene's picture (mode 6), on the overlay canvas: its collider is in screen pixels.
    static GameObject ScenePartPrefab()
    {
        GameObject part = N(null, "ScenePart");
        GameObject animationHolder = N(part, "AnimationHolder");
        animationHolder.AddComponent<Animator>();
        C<RawImage>(animationHolder, "ScenePartImage");
        // The path is the RawImage's, so the collider is on ScenePartImage itself, sized in pixels
        // and disabled.
        BoxCollider2D box = C<BoxCollider2D>(animationHolder, "ScenePartImage");
        box.size = new Vector2(1080 * 0.428f, 1080 * 0.07704f);
        box.enabled = false;
        N(animationHolder, "Pivot");
        C<AudioSource>(animationHolder, "AudioHolder");
        C<ParticleSystem>(animationHolder, "ParticlesHolder");
        EngineHost.MakePrefab(part);
        return part;
    }

    // ---- lookups for the commands ----

    // Every live object (roots and below, active or not).
    public static IEnumerable<GameObject> All()
    {
        // Depth first in root order: each root, then its subtree. FindAny tries its candidates in
        // this order.
        return EngineHost.RootObjects().SelectMany(Below);
    }

    public static IEnumerable<GameObject> Below(GameObject go)
    {
        // The object itself comes before its children, so Below(go) is never empty.
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject g in Below(go.transform.GetChild(i).gameObject)) yield return g;
    }

    public static IEnumerable<GameObject> Ancestors(GameObject go)
    {
        // Starts at the parent, so a root yields nothing and the object itself is never included.
        for (Transform t = go.transform.parent; t != null; t = t.parent) yield return t.gameObject;
    }

    // An object by path: GameObject.Find (active ones), else the path's first name anywhere, then below it.
    public static GameObject FindAny(string path)
    {
        // GameObject.Find sees only active objects; the fallback below also finds inactive ones.
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        int slash = path.IndexOf('/');
        string first = slash < 0 ? path : path.Substring(0, slash);
        // The first name may match anywhere, not only at a root, and duplicates are tried in All's
        // order: for "Canvas/PausePanel" each object named Canvas is tried until one has a
        // PausePanel child. Without a match the result is null.
        foreach (GameObject g in All().Where(g => g.name == first))
        {
            // Without a slash the match is the object itself; with one, the rest of the path is a
            // transform.Find path relative to it.
            Transform t = slash < 0 ? g.transform : g.transform.Find(path.Substring(slash + 1));
            if (t != null) return t.gameObject;
        }
        return null;
    }

    // A script of that type on the object (GameObject has only the generic GetComponent).
    public static Component Get(GameObject go, Type type)
    {
        // Closes the parameterless generic GetComponent over type and invokes it; an object
        // without that component yields null, which the cast passes through.
        return (Component)typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
    }
}
