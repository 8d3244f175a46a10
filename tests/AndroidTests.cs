// The Android side and the settings: GlobalVariables and ZenvirixCMS read the settings XML and the saved
// progress at start, take the Android side's messages (the host's `native`) and ask it for ads and analytics.
using Xunit;

/// <summary>
/// Checks, through the saved-game test harness, three things: progress earned in play survives a
/// restart, messages sent as if from the Android side change the game's state and produce its
/// replies, and finishing a level that unlocks a world asks the Android side for analytics events.
/// Tests seed saved entries through Restart, drive the game with Run commands such as "call",
/// "native" and "wait", and read the screen back with Text, Shown and State. Assertions match the
/// log text that Run returns.
/// </summary>
public class AndroidTests : SavedGameTest
{
    [Fact]
    public void ProgressEarnedIsReadBackAtTheNextStart()
    {
        Assert.Equal("100", Text("CoinsHolder/TextCoins")); // the settings' start coins
        Restart("TutorialCompletedRegular", 1);
        Run("call LevelSelectManager PlayButtonPressed");
        PlayLevelThrough(0);
        Run("wait 3.5");
        // These values are captured after play so that the plain Restart below, which seeds
        // nothing, can show that they come back from saved progress.
        string coins = Text("CoinsHolder/TextCoins"), stars = Text(Level(1, 1) + "/Unlocked/StarNumberBG/TextLevel");
        string worldStars = Text("World1/Unlocked/StarHolder/TextStarNumber");
        Assert.NotEqual("100", coins);
        Assert.NotEqual("0/5", stars);
        Restart();
        Assert.Equal(coins, Text("CoinsHolder/TextCoins"));
        Assert.Equal(stars, Text(Level(1, 1) + "/Unlocked/StarNumberBG/TextLevel"));
        Assert.Equal(worldStars, Text("World1/Unlocked/StarHolder/TextStarNumber"));
        Assert.True(Shown(Level(1, 2) + "/Unlocked") && !Shown(Level(1, 2) + "/Locked"));
    }

    [Fact]
    public void AndroidSideMessagesReachTheGame()
    {
        Restart("TutorialCompletedRegular", 1);
        // Each "native" command delivers a message to the named object, and its reply or follow-up
        // Android call appears in the returned log.
        Assert.Contains("CMS je inicijalizovan :)", Run("native ZenvirixCMS OnCMSReady true"));
        Assert.True(ZenvirixCMS.CMSinitialized);
        Assert.Contains("BANNER READY", Run("native ZenvirixCMS BannerStatus Ready"));
        Assert.True(ZenvirixCMS.bannerReady);
        Assert.Contains("android: ShowStickeeAds(3)", Run("native ZenvirixCMS StickeeStatus Ready#3"));
        Assert.Contains("Trenutno vreme na serveru je: 2024-05-01T10:00", Run("native ZenvirixCMS CurrentTime 2024-05-01T10:00"));
        Assert.Contains("Procitana vrednost sa servera je: 42 , za optionID: 10 , za fieldID: 83", Run("native ZenvirixCMS ReturnedValueFromServer 42#10#83"));
        string interstitial = Run("native ZenvirixCMS InterstitialStatus Ready#2");
        Assert.Contains("Interstitial sa ID-jem: 2 je dostupan", interstitial);
        Assert.DoesNotContain("ShowInterstitial", interstitial); // only the exit one is shown when ready

        // One Run takes several commands in order, so the placement id arrives right after the
        // level list opens.
        Run("call LevelSelectManager PlayButtonPressed", "native GlobalVariables SetNativePlacementID 123_456");
        Assert.Contains("Placement id:   123_456", Run("wait 8")); // the level list's ad asks again

        Run("native GlobalVariables SetAndroidStore true"); // Amazon: its store, its ads, no cross-promotion
        Assert.Contains("url: amzn://apps/android?p=com.lanredor.hiddenobjects", Run("call MenuManager RateButtonClicked"));
        Assert.Contains("android: ShowChartboostAd()", Run("call LevelSelectManager PlayButtonPressed"));
        // Neither output contains an "android:" line, so once the store flag is set, neither the
        // video ad nor cross-promotion calls the Android side.
        Assert.DoesNotContain("android:", Run("call LevelSelectManager WatchVideoAd", "call LevelSelectManager ShowCrosPromotion"));
        Assert.False(Shown("CrossPromoMenu"));
    }

    [Fact]
    public void AnalyticsEventsAreAskedWhenAWorldUnlocks()
    {
        // The second numbers of the ten '#'-separated pairs add up to 4 (0+2+2), so five more
        // stars from level 0 make 9.
        Restart("TutorialCompletedRegular", 1, "StarsPoints_World0", "0,0#400,2#400,2#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1");
        Run("call LevelSelectManager PlayButtonPressed");
        string played = PlayLevelThrough(0); // 5 stars: 9 in all, what world 2 needs
        Assert.Contains("android: FlurryEvent(FiveStarsOnGameplay#Gameplay#Regular)", played);
        Assert.Contains("android: LevelUnlockedFlurryEvent(LevelUnlocked#World,2#Level,1)", played);
        Assert.Contains("android: FlurryEvent(LevelCompletedOnLanguage#Language#EN)", played);
        // The world's state changes after this first wait, but its unlock event is only logged
        // during the later two-second wait.
        Run("wait 1.5");
        Assert.Equal("WorldLockedUnlocked", State("World2"));
        Assert.Contains("android: FlurryEvent(WorldUnlocked#World#2)", Run("wait 2"));
        Assert.True(Shown("World2/Unlocked") && !Shown("World2/Locked"));
    }
}
