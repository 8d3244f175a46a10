// The main menu: LevelSelectManager, MenuManager, ZenvirixCMS, FacebookNativeAd, driven as the
// example host drives them (buttons through `call`, the Android side through `native`, frames through `wait`).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AudienceNetwork;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A game whose PlayerPrefs live in a file of its own, so that it can be started again (a new run of the app, fresh
// statics) on what it saved. Shared by MenuTests, AndroidTests and MenuRulesTests.
public abstract class SavedGameTest : GameTest, IDisposable
{
    /// <summary>
    /// Path of this test's own PlayerPrefs file; every Restart relaunches on it and Dispose deletes
    /// it.
    /// </summary>
    readonly string file;

    /// <summary>
    /// A fresh GUID in the name ("N" gives 32 hex digits, no hyphens) gives each test instance its
    /// own file in the temp folder, so no saved state leaks from one test to another.
    /// </summary>
    protected SavedGameTest() : this(Path.Combine(Path.GetTempPath(), "menutest-" + Guid.NewGuid().ToString("N") + ".prefs")) { }

    /// <summary>
    /// The same path goes to the GameTest base for the first run and is kept here so that Relaunch
    /// can start later runs on it.
    /// </summary>
    SavedGameTest(string file) : base(file) { this.file = file; }

    // Saves the given keys (int or string values) beside what the game saved, then starts the app again.
    protected string Restart(params object[] keyValues)
    {
        // keyValues is read as key, value pairs. An empty call writes nothing and only saves and
        // relaunches, as Restart() does. An odd count makes keyValues[i + 1] read past the end and
        // throw.
        for (int i = 0; i < keyValues.Length; i += 2)
        {
            // Only an int value is stored with SetInt; any other value is cast to string, so a
            // value of another type throws InvalidCastException. Keys must be strings.
            if (keyValues[i + 1] is int n) PlayerPrefs.SetInt((string)keyValues[i], n);
            else PlayerPrefs.SetString((string)keyValues[i], (string)keyValues[i + 1]);
        }
        // The values must reach the file before the relaunch, because the new run reads its prefs
        // from there.
        PlayerPrefs.Save();
        // A new GameTest on the same file stands for a new run of the app. What it printed while
        // starting is returned, so a caller can check startup output such as the menu music.
        return new Relaunch(file).Output;
    }

    /// <summary>
    /// Exists only so that Restart can read the protected `started` output of the run it creates.
    /// </summary>
    sealed class Relaunch : GameTest
    {
        public Relaunch(string file) : base(file) { }
        public string Output { get { return started; } }
    }

    // From the level list: plays the selected world's level, tapping in the scene the first word the list shows
    // (it refills) up to `words` times, until the finish screen's Continue shows; then goes back to the menu.
    // Returns all that was printed.
    protected static string PlayLevelThrough(int level, int words = 99)
    {
        // LevelSelected takes a 0-based index: PlayLevelThrough(0) plays Level(w, 1). The 4.5 s
        // wait gives the scene time to load before the first tap.
        string output = Run("call LevelSelectManager LevelSelected " + level, "wait 4.5");
        // Each pass waits at least 0.3 s, so the 200-pass cap ends the loop after about 60 to 100
        // s of game time if Continue never shows.
        for (int i = 0; i < 200 && !Shown("LevelFinish/AnimationHolder/PopupFinishBody/ContinueButton"); i++)
        {
            // The word to find is the first non-empty Text under the scene's object list. That
            // list refills, so it is looked up again on every pass.
            Text word = Scenes.Below(Obj("HiddenObjectsHolderInterface")).Select(g => g.GetComponent<Text>()).FirstOrDefault(t => t != null && t.text.Length > 0);
            // words is compared before it is decremented. With words = 2 the first two passes tap
            // and every later pass only waits 0.5 s, so the level runs out its clock. With no word
            // shown yet, the pass also only waits.
            output += word == null || words-- <= 0 ? Run("wait 0.5") : Run("tapobject " + word.text.Replace(" ", ""), "wait 0.3");
        }
        // The 1.2 s wait lets the menu come back before the caller checks it; the output of the
        // whole play is returned.
        return output + Run("call GameplayManager BackToMainMenu", "wait 1.2");
    }

    /// <summary>
    /// Throws if the object has no Text component, because GetComponent returns null there.
    /// </summary>
    protected static string Text(string path) { return Obj(path).GetComponent<Text>().text; }

    /// <summary>
    /// Uses activeSelf, so an object whose own flag is set counts as shown even under a hidden
    /// parent. Where the parent matters, a test checks activeInHierarchy.
    /// </summary>
    protected static bool Shown(string path) { return Obj(path).activeSelf; }

    protected static string State(string path) { return EngineHost.AnimatorState(Obj(path).GetComponent<Animator>()); }

    /// <summary>
    /// Both numbers are 1-based here, unlike the 0-based indexes that LevelSelected and
    /// WorldSelected take. For example, Level(1, 3) is
    /// "World1ScrollRect/ScrollObjectHolder/Level3", and WorldSelected 1 opens World2.
    /// </summary>
    protected static string Level(int world, int level) { return "World" + world + "ScrollRect/ScrollObjectHolder/Level" + level; }

    /// <summary>
    /// File.Delete does not throw when the file is already gone, so disposing is fine after any
    /// test.
    /// </summary>
    public void Dispose() { File.Delete(file); }
}

public class MenuTests : SavedGameTest
{
    [Fact]
    public void FirstStartShowsWorldsLevelsStarsCoinsAndTexts()
    {
        Assert.Contains("sound: MenuMusic", started);
        Assert.Equal("Start", Text("MainMenu/AnimationHolder/StartButton/Text"));
        Assert.Equal("100", Text("CoinsHolder/TextCoins"));
        Assert.Equal("World 1", Text("World1/Unlocked/Header/TextWorld"));
        // World 1's total is 10 levels × 5 stars = 50. World 2's lock asks for 9.
        Assert.Equal("0/50", Text("World1/Unlocked/StarHolder/TextStarNumber"));
        Assert.True(Shown("World2/Locked") && !Shown("World2/Unlocked"));
        Assert.Equal("0/9", Text("World2/Locked/TextHolder/TextStarsNumber"));
        Assert.Equal("LevelUnlockedIdle", State(Level(1, 1)));
        Assert.Equal("0/5", Text(Level(1, 1) + "/Unlocked/StarNumberBG/TextLevel"));
        // On a fresh start, level 1 needs 200 points for its first star.
        Assert.Equal("200", Text(Level(1, 1) + "/Unlocked/PointsToNextStarBG/PointsToNextStarBG2/NumberBG/TextPointsToNextStarNumber"));
        string[] modes = { "Classic", "Time Attack", "Hidden Pictures", "Silhouettes", "Jumbled Words", "Flashlight", "Scene Parts", "Find the Difference", "Mosaic", "Memory Game" };
        // Each of the ten levels of world 1 has its own mode, in this order.
        Assert.Equal(modes, Enumerable.Range(1, 10).Select(l => Text(Level(1, l) + "/Unlocked/Header/TextLevel")));
        for (int l = 2; l <= 10; l++)
        {
            Assert.True(Shown(Level(1, l) + "/Locked") && !Shown(Level(1, l) + "/Unlocked"));
            Assert.Equal("LevelLockedIdle", State(Level(1, l)));
        }
        Assert.Equal("You need 3 stars to unlock this level", Text(Level(1, 2) + "/Locked/TextHolder/TextStarsNumber"));
    }

    [Fact]
    public void PlayGoesToTheTutorialLevelFirstThenToTheLevelList()
    {
        // With no tutorial flag saved, Play loads the first level's scene with its tutorial and
        // shows no interstitial.
        string first = Run("call LevelSelectManager PlayButtonPressed", "wait 4.5");
        Assert.Contains("scene: Level1", first);
        Assert.DoesNotContain("ShowInterstitial", first);
        Assert.True(Shown("Tutorial/TutorialHolder"));
        Run("call TutorialManager CloseTutorial");
        // A restart with no keys only relaunches on what was saved. The second Play goes to the
        // list with interstitial 8 and no scene, so closing the tutorial must have been saved.
        Restart();
        string later = Run("call LevelSelectManager PlayButtonPressed", "wait 1.5");
        Assert.Contains("android: ShowInterstitial(8)", later);
        Assert.DoesNotContain("scene:", later);
        Assert.True(Shown("LevelSelect") && !Shown("MainMenu"));
    }

    [Fact]
    public void ChoosingAWorldShowsItsLevelsALockedOneShakes()
    {
        // With the regular tutorial marked done, Play opens the level list instead of the tutorial
        // level.
        Restart("TutorialCompletedRegular", 1);
        Run("call LevelSelectManager PlayButtonPressed");
        // Index 1 is World2. On these prefs it is still locked, so it plays the locked sound and
        // shakes.
        string locked = Run("call LevelSelectManager WorldSelected 1");
        Assert.Contains("sound: LockedWorldClick", locked);
        Assert.Equal("WorldLockedClick", State("World2"));

        // With this saved entry for world 2, that world opens with its first level unlocked and
        // its second locked.
        Restart("TutorialCompletedRegular", 1, "StarsPoints_World1", "0,0#0,-1#0,-1#0,-1#0,-1");
        Run("call LevelSelectManager PlayButtonPressed", "call LevelSelectManager WorldSelected 1", "wait 0.4");
        Assert.True(Shown("World2ScrollRect") && !Shown("World1ScrollRect"));
        Assert.True(Shown("World2ScrollRect/ScrollObjectHolder/NativeAdHolder/ZenvirixAd")); // its own ad slot loaded
        Assert.Equal("LevelUnlockedIdle", State(Level(2, 1)));
        Assert.Equal("WorldUnlockedIdle", State("World2"));
        // Choosing world 1 and then world 2 before the first change ends still leaves world 2's
        // list showing.
        Run("call LevelSelectManager WorldSelected 0", "call LevelSelectManager WorldSelected 1", "wait 0.4"); // within the list's change
        Assert.True(Shown("World2ScrollRect") && !Shown("World1ScrollRect"));
    }

    [Fact]
    public void ChoosingALevelLoadsItInItsModeALockedOneRefuses()
    {
        // Level 1 is saved with 600 points and 3 stars and level 2 as played with 0, so level 2 is
        // open and level 3 is locked.
        Restart("TutorialCompletedRegular", 1, "TutorialCompletedTimeAttack", 1, "StarsPoints_World0", "600,3#0,0#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1");
        Run("call LevelSelectManager PlayButtonPressed", "wait 0.1");
        // Index 2 is the third level, so it is Level(1, 3) that refuses and shakes.
        string refused = Run("call LevelSelectManager LevelSelected 2", "wait 1.5");
        Assert.Contains("sound: LockedWorldClick", refused);
        Assert.DoesNotContain("scene:", refused);
        Assert.Equal("LevelLockedClick", State(Level(1, 3)));

        // Index 1 is Level(1, 2), the time attack level. After 5.5 s its timer reads in the 50s.
        string chosen = Run("call LevelSelectManager LevelSelected 1", "wait 5.5");
        Assert.Contains("sound: LevelSelected", chosen);
        Assert.Contains("scene: Level1", chosen);
        Assert.Matches(@"^00:5\d$", Text("TimerHolder/TimerText")); // time attack: the clock runs down from 60 s
    }

    [Fact]
    public void BackFromALevelTheNextLevelUnlocksWithItsAnimation()
    {
        Restart("TutorialCompletedRegular", 1);
        Run("call LevelSelectManager PlayButtonPressed");
        // Plays level index 0 through, tapping every word (default words 99).
        PlayLevelThrough(0);
        // Just after the return, level 2 still looks locked. Its unlock sound and animation only
        // start within the next 1.5 s.
        Assert.True(Shown("LevelSelect") && Shown(Level(1, 2) + "/Locked"));
        Assert.Equal("LevelLockedIdle", State(Level(1, 2)));
        string unlocking = Run("wait 1.5");
        Assert.Contains("sound: LevelUnlock", unlocking);
        Assert.Equal("LevelLockedUnlocked", State(Level(1, 2)));
        Run("wait 1.8");
        Assert.True(Shown(Level(1, 2) + "/Unlocked") && !Shown(Level(1, 2) + "/Locked"));
        Assert.True(Shown("Rate")); // asked after the first unlock
        // The prefs dump prints type, key and value separated by tabs. Level 1 must now hold 3 to
        // 5 stars and level 2 "0,0".
        Assert.Matches(@"StarsPoints_World0\t\d+,[3-5]#0,0#0,-1#", Run("prefs"));
    }

    [Fact]
    public void SoundAndMusicOnOffInBothScenesAreSaved()
    {
        Restart("TutorialCompletedRegular", 1);
        Run("call LevelSelectManager SoundOnOff", "call LevelSelectManager MusicOnOff");
        Assert.True(Shown("Settings/AnimationHolder/SoundButton/SoundOffIcon") && Shown("Settings/AnimationHolder/MusicButton/MusicOffIcon"));
        Assert.False(SoundManager.Instance.menuMusic.isPlaying);
        // With sound off, neither the menu nor the level prints any sound line.
        Assert.DoesNotContain("sound:", Run("call LevelSelectManager PlayButtonPressed"));
        string level = Run("call LevelSelectManager LevelSelected 0", "wait 2");
        Assert.Contains("scene: Level1", level);
        Assert.DoesNotContain("sound:", level);
        Assert.True(Shown("GameplayPanel/SoundButton/SoundOffIcon") && Shown("GameplayPanel/MusicButton/MusicOffIcon"));
        // Turning sound back on makes its own click heard, and turning music on starts the
        // gameplay music.
        string on = Run("call GameplayManager SoundOnOff", "call GameplayManager MusicOnOff");
        Assert.Contains("sound: ButtonClick", on);
        Assert.Contains("sound: GameplayMusic", on);
        Assert.False(Shown("GameplayPanel/SoundButton/SoundOffIcon") || Shown("GameplayPanel/MusicButton/MusicOffIcon"));
        Assert.Contains("int\tMusicOn\t1", Run("prefs"));
        Run("call GameplayManager MusicOnOff");
        // Music is off again before the restart, so the new run starts without menu music while
        // the sound stays on.
        Assert.DoesNotContain("MenuMusic", Restart());
        Assert.True(Shown("Settings/AnimationHolder/MusicButton/MusicOffIcon") && !Shown("Settings/AnimationHolder/SoundButton/SoundOffIcon"));
    }

    [Fact]
    public void NotificationsOnOffAreSavedAndAskedOfAndroid()
    {
        // Notifications start on, so the first press turns them off. A language change then sends
        // no notification language to Android.
        string off = Run("call LevelSelectManager NotificationsButton", "call LevelSelectManager ClickedOnLanguage de");
        Assert.Contains("android: CancelAllNotifications()", off);
        Assert.DoesNotContain("ChangeNotificationsLanguage", off);
        Assert.True(Shown("NotificationButton/TextOFF") && !Shown("NotificationButton/TextON"));
        Assert.Contains("int\tNotificationsOn\t0", Run("prefs"));
        // Turned on again, the next language change passes its code on to Android.
        string on = Run("call LevelSelectManager NotificationsButton", "call LevelSelectManager ClickedOnLanguage fr");
        Assert.Contains("android: ChangeNotificationsLanguage(fr)", on);
        Assert.True(Shown("NotificationButton/TextON") && !Shown("NotificationButton/TextOFF"));
        Assert.Contains("int\tNotificationsOn\t1", Run("prefs"));
    }

    [Fact]
    public void ChangingTheLanguageChangesEveryText()
    {
        // every text but the native ad's: the ad's own, and the fallback app's name, picked anew at each (re)load
        Text[] texts = Scenes.All().Where(g => !Scenes.Ancestors(g).Any(a => a.name == "FacebookAd") && g.name != "Title")
            .Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text.Any(char.IsLetter)).ToArray();
        // The English strings are captured before the switch, to compare each Text's new text with
        // its old one.
        string[] english = texts.Select(t => t.text).ToArray();
        string[] sameInRussian = { "OK" }; // ru.xml's word for it too
        Run("call LevelSelectManager ClickedOnLanguage ru");
        // Every captured Text must change, except those whose English word Russian shares.
        Assert.All(texts.Zip(english).Where(p => !sameInRussian.Contains(p.Second)), p => Assert.NotEqual(p.Second, p.First.text));
        Assert.Equal("Начать", Text("MainMenu/AnimationHolder/StartButton/Text"));
        Assert.True(Shown("Russian/Selected") && !Shown("English/Selected"));
        Assert.Contains("string\tLanguage\tru", Run("prefs"));
    }

    [Fact]
    public void RatePopupLaterRateAndStars()
    {
        Restart("TutorialCompletedRegular", 1);
        // The popup is opened directly. The level list's native ad is hidden first, so that
        // RateGameLater can be seen asking for it again.
        Run("call LevelSelectManager PlayButtonPressed", "call MenuManager ShowPopUpMenu Rate", "call LevelSelectManager HideCurrentLevelNativeAd");
        // Rate1 is stored as 17 when the player chooses later.
        Assert.Contains("Placement id:", Run("call LevelSelectManager RateGameLater")); // the level list's ad asks again
        Assert.False(Shown("Rate"));
        Assert.Contains("int\tRate1\t17", Run("prefs"));
        // the second ask: at the next start, back from a level whose next one is open (the menu's Awake asks)
        Restart("TutorialCompletedRegular", 1, "StarsPoints_World0", "600,3#0,0#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1");
        Run("call LevelSelectManager PlayButtonPressed");
        // Level 1 is played through with level 2 already open. The popup then has to appear again
        // on the way back to the menu, and Rate2 is stored as 27.
        PlayLevelThrough(0);
        Assert.True(Obj("Rate/AnimationHolder/RatePopup").activeInHierarchy);
        Assert.Contains("int\tRate2\t27", Run("prefs"));
        Assert.Contains("url: market://details?id=com.lanredor.hiddenobjects", Run("call LevelSelectManager RateGameButton"));
        Assert.False(Shown("Rate"));
        // Rating from the popup stores AlreadyRated as 7 and closes it.
        Assert.Contains("int\tAlreadyRated\t7", Run("prefs"));
        Run("call MenuManager ShowPopUpMenu Rate");
        // Choosing 4 stars also opens the store. Stars 1–4 are lit, red channel 1, and star 5
        // stays at 0.
        Assert.Contains("url: market://", Run("call LevelSelectManager RateGameStar 4"));
        Color[] stars = Enumerable.Range(1, 5).Select(i => Obj("Rate/AnimationHolder/RatePopup/StarsHolder/Star" + i + "Holder/Star" + i).GetComponent<Image>().color).ToArray();
        Assert.Equal(new[] { 1f, 1, 1, 1, 0 }, stars.Select(c => c.r));
    }

    [Fact]
    public void LikeOnFacebookGivesCoinsAndHidesTheButton()
    {
        string liked = Run("call LevelSelectManager FollowUsOnFacebookButtonClick");
        Assert.Contains("url: https://www.facebook.com/Lanredor.Games/", liked);
        Assert.Contains("sound: AddCoins", liked);
        Assert.Equal("+50", Text("PlusCoinsHolder/AnimationHolder/TextNumber"));
        // The coin counter counts up to 100 + 50 = 150 over this wait; the restart then shows the
        // sum and the button kept.
        Run("wait 1.7");
        Assert.Equal("150", Text("CoinsHolder/TextCoins"));
        Assert.False(Shown("FacebookLikeButton"));
        Restart();
        Assert.Equal("150", Text("CoinsHolder/TextCoins"));
        Assert.False(Shown("FacebookLikeButton"));
    }

    [Fact]
    public void WatchingAVideoGivesCoinsOrSaysItIsNotAvailable()
    {
        Run("call LevelSelectManager AddCoinsButtonClick");
        Assert.True(Shown("WatchVideo"));
        Assert.Contains("android: IsVideoRewardAvailable(6)", Run("call LevelSelectManager WatchVideoAd"));
        // The reply's ID after '#' matches the requested 6. Ready leads to showing the video, and
        // Reward adds 50 coins.
        Assert.Contains("sound: AddCoins", Run("native ZenvirixCMS VideoRewardStatus Ready#6", "native ZenvirixCMS VideoRewardStatus Reward#6"));
        Assert.False(Shown("WatchVideo"));
        Assert.Equal("150", Text("CoinsHolder/TextCoins"));
        Assert.Equal("+50", Text("PlusCoinsHolder/AnimationHolder/TextNumber"));
        Assert.Contains("int\tCoins\t150", Run("prefs"));

        // NotReady closes the watch popup at once, but the not-available popup only shows after
        // the 0.2 s wait, and no coins are added.
        Run("call LevelSelectManager AddCoinsButtonClick", "call LevelSelectManager WatchVideoAd", "native ZenvirixCMS VideoRewardStatus NotReady#6");
        Assert.False(Shown("WatchVideo"));
        Run("wait 0.2");
        Assert.True(Shown("VideoNotAvailable"));
        Assert.Equal("150", Text("CoinsHolder/TextCoins"));
    }

    [Fact]
    public void QuitShowsTheExitInterstitialOrQuitsWhenThereIsNone()
    {
        // Quitting first asks whether interstitial 5 is available. Ready shows it without
        // quitting; NotReady quits at once.
        Assert.Contains("android: IsInterstitialAvailable(5)", Run("call LevelSelectManager QuitGameButtonClick"));
        string ready = Run("native ZenvirixCMS InterstitialStatus Ready#5");
        Assert.Contains("android: ShowInterstitial(5)", ready);
        Assert.DoesNotContain("quit", ready);
        Run("call LevelSelectManager QuitGameButtonClick");
        Assert.Contains("quit", Run("native ZenvirixCMS InterstitialStatus NotReady#5"));
        Assert.True(Commands.Quit);
    }

    [Fact]
    public void CrossPromotionPanelListsTheMakersAppsInTheLanguage()
    {
        Run("call LevelSelectManager ClickedOnLanguage es", "call LevelSelectManager ShowCrosPromotion");
        Assert.True(Shown("CrossPromoMenu") && !Shown("MainMenu"));
        Assert.Equal("Objetos ocultos: Castillo encantado", Text("CrossPromoMenu/AnimationHolder/AppsHolder/App1/AppName"));
        // Three distinct names: each slot holds a different app.
        Assert.Equal(3, Enumerable.Range(1, 3).Select(i => Text("CrossPromoMenu/AnimationHolder/AppsHolder/App" + i + "/AppName")).Distinct().Count());
    }

    [Fact]
    public void ResetTutorialsMakesPlayStartTheTutorialAgain()
    {
        Restart("TutorialCompletedRegular", 1, "TutorialCompletedMemoryGame", 1);
        Run("call MenuManager ShowMenu Settings");
        // With tutorials marked done, the reset button starts out interactable; after the reset it
        // is disabled and both flags are deleted.
        Assert.True(Obj("ResetTutorialsButton").GetComponent<Button>().interactable);
        Assert.Contains("android: FlurryEventEmpty(TutorialsResetButtonClicked)", Run("call LevelSelectManager ResetAllTutorials"));
        Assert.False(Obj("ResetTutorialsButton").GetComponent<Button>().interactable);
        Assert.False(PlayerPrefs.HasKey("TutorialCompletedRegular") || PlayerPrefs.HasKey("TutorialCompletedMemoryGame"));
        Assert.Contains("scene: Level1", Run("call LevelSelectManager PlayButtonPressed", "wait 4.5"));
        Assert.True(Shown("Tutorial/TutorialHolder"));
    }

    /// <summary>
    /// Ends in '/' so child names can be appended. TrimEnd removes it to reach the holder that
    /// carries FacebookNativeAd.
    /// </summary>
    const string Ad = "World1ScrollRect/ScrollObjectHolder/NativeAdHolder/";

    [Fact]
    public void NativeAdOnTheLevelListLoadsOrFallsBackToTheMakersApp()
    {
        Restart("TutorialCompletedRegular", 1);
        // The first request gets no fill, so the slot falls back to the cross-promotion app.
        Assert.Contains("Native ad failed to load with error: No fill", Run("call LevelSelectManager PlayButtonPressed", "wait 0.1"));
        Assert.True(Shown(Ad + "ZenvirixAd") && !Shown(Ad + "FacebookAd"));
        string title = Text(Ad + "ZenvirixAd/Title");
        // Single requires exactly one app whose English name is the shown title. GoToMarket must
        // then open that app's link.
        CrossPromotion.AppData app = CrossPromotion.Instance.crossPromotionData.Single(a => a.appNameTranslations["en"] == title);
        Assert.Contains("url: " + app.link, Run("call FacebookNativeAd GoToMarket"));
        try
        {
            // These static test values shape the next loaded ad. The finally block resets them so
            // that later tests see none.
            NativeAd.testAdTitle = "Test Ad";
            NativeAd.testAdCallToAction = "Get it";
            // The private nativeAd field is read by reflection to hold on to the ad loaded before
            // the reload.
            NativeAd first = (NativeAd)typeof(FacebookNativeAd).GetField("nativeAd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Obj(Ad.TrimEnd('/')).GetComponent<FacebookNativeAd>());
            Run("wait 8"); // it asks again every 8 s, with a new ad: the one before is disposed
            // After the reload, the earlier ad must convert to false, while the slot shows the new
            // ad's title and call to action.
            Assert.False(first);
            Assert.True(Shown(Ad + "FacebookAd") && !Shown(Ad + "ZenvirixAd"));
            Assert.Equal("Test Ad", Text(Ad + "FacebookAd/Title"));
            Assert.Equal("Get it", Text(Ad + "FacebookAd/CallToActionButton/CallToAction"));
        }
        finally
        {
            NativeAd.testAdTitle = null;
            NativeAd.testAdCallToAction = null;
        }
    }
}
