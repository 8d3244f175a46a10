// The menu's rules, cases grouped: unlocking (a level needs the previous one's three stars, a world its stars
// requirement: GameplayManager's game over decides, LevelSelectManager shows), the settings XML and the saved
// progress read back (GlobalVariables.ParseXMLForStarValues), and how ZenvirixCMS parses the Android side's messages.
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class MenuRulesTests : SavedGameTest
{
    /// <summary>
    /// `level` is the 0-based index LevelSelected takes, `words` caps the taps, and `after` is
    /// matched against world 1's save once back in the menu.
    /// </summary>
    [Theory]
    // level 1 played through (5 stars) beside 3 stars elsewhere: 8 of the 9 that world 2 needs, it stays locked
    [InlineData(0, 99, "0,0#300,1#400,2#0,-1", @"^\d+,5#300,1#400,2#0,-1#")]
    // time attack, two objects found before the time runs out: a star or two, not three; level 3 stays locked
    [InlineData(1, 2, "600,3#0,0#0,-1#0,-1", @"^600,3#\d+,[12]#0,-1#")]
    public void NothingUnlocksWithoutItsStars(int level, int words, string saved, string after)
    {
        // Six "0,-1" entries pad the four given to ten, one "points,stars" pair per level. A star
        // count of -1 shows the level locked, and 0 shows it open but unplayed.
        Restart("TutorialCompletedRegular", 1, "TutorialCompletedTimeAttack", 1, "StarsPoints_World0", saved + "#0,-1#0,-1#0,-1#0,-1#0,-1#0,-1");
        Run("call LevelSelectManager PlayButtonPressed", "wait 0.1");
        // The unlock animation starts only after the return to the level list, so the output of
        // the next 4 s is searched too.
        Assert.DoesNotContain("LevelUnlocked", PlayLevelThrough(level, words) + Run("wait 4"));
        Assert.Matches(after, UnityEngine.PlayerPrefs.GetString("StarsPoints_World0"));
        // Saved keys count worlds from 0 and object names from 1, so StarsPoints_World1 is what
        // World2 shows.
        Assert.StartsWith("0,-1#", UnityEngine.PlayerPrefs.GetString("StarsPoints_World1"));
        Assert.True(Shown("World2/Locked") && Shown(Level(1, 4) + "/Locked"));
    }

    [Fact]
    public void SavedStarsAndPointsAreShownWithTheSettingsStarValues()
    {
        // Stars 3+1+0+5+1 give "10/50", ten levels of five stars each. World 2's save has its
        // first level open ("0,0"), so it shows unlocked at "0/25" over five levels.
        Restart("Coins", 345, "StarsPoints_World0", "700,3#250,1#0,0#1500,5#120,1#0,-1#0,-1#0,-1#0,-1#0,-1", "StarsPoints_World1", "0,0#0,-1#0,-1#0,-1#0,-1");
        Assert.Equal("345", Text("CoinsHolder/TextCoins"));
        string[] stars = { "3/5", "1/5", "0/5", "5/5", "1/5" };
        for (int l = 1; l <= 5; l++) Assert.Equal(stars[l - 1], Text(Level(1, l) + "/Unlocked/StarNumberBG/TextLevel"));
        // points to the next star: levels 1-4 have their own star values, from level 5 on they share level 5's
        string[] next = { "300", "150", "200", null, "130" };
        for (int l = 1; l <= 5; l++)
        {
            string path = Level(1, l) + "/Unlocked/PointsToNextStarBG";
            // Level 4 holds all five stars, so it has no next star and its panel is hidden.
            Assert.Equal(next[l - 1] != null, Shown(path));
            if (next[l - 1] != null) Assert.Equal(next[l - 1], Text(path + "/PointsToNextStarBG2/NumberBG/TextPointsToNextStarNumber"));
        }
        Assert.Equal(new[] { 1f, 1, 1, 0.25f, 0 }, new[] { 1, 2, 3, 4, 5 }.Select(s => Obj(Level(1, 1) + "/Unlocked/StarsHolder/Star" + s + "Holder/Star" + s).GetComponent<Image>().fillAmount).Select(f => System.Math.Min(f, 1f))); // shown full from 1 on
        Assert.True(Shown(Level(1, 6) + "/Locked") && !Shown(Level(1, 6) + "/Unlocked"));
        Assert.Equal("10/50", Text("World1/Unlocked/StarHolder/TextStarNumber"));
        Assert.Equal("0/25", Text("World2/Unlocked/StarHolder/TextStarNumber"));
        Assert.True(Shown(Level(2, 1) + "/Unlocked") && Shown(Level(2, 2) + "/Locked"));
    }

    /// <summary>
    /// Each row feeds one message. `notExpected` shows the message was not acted on, or was not
    /// rejected.
    /// </summary>
    [Theory]
    [InlineData("VideoRewardStatus", "Ready#6", "android: ShowVideoReward(6)", "exception")]
    [InlineData("VideoRewardStatus", "Started#6", "VIDEO AD STARTED", "android:")]
    [InlineData("VideoRewardStatus", "Shown#6", "Losa poruka prosledjena VideoADAlert-u za ID: 6", "android:")]
    [InlineData("VideoRewardStatus", "Reward#7", "Lose prosledjen ID 7 VideoADAlert-u", "sound: AddCoins")]
    [InlineData("VideoRewardStatus", "NotReady#9", "VIDEO IS NOT READY ID 9", "exception")]
    [InlineData("InterstitialStatus", "NotReady#2", "Interstitial sa ID-jem: 2 nije dostupan", "quit")]
    [InlineData("InterstitialStatus", "Closed#5", "GRESKA. Lose prosledjena poruka f-ji InterstitialStatus", "quit")]
    [InlineData("StickeeStatus", "NotReady#3", "StickeeAd sa ID-jem: 3 nije dostupan", "android:")]
    [InlineData("ReturnedValueFromServer", "42#11#83", "GRESKA. Lose prosledjena option_ID", "Procitana")]
    [InlineData("ReturnedValueFromServer", "42#10#84", "GRESKA. Lose prosledjena field_ID", "Procitana")]
    [InlineData("OnCMSReady", "maybe", "GRESKA. Lose prosledjena poruka f-ji OnCMSReady", "exception")]
    [InlineData("BannerStatus", "NotReady", "BANNER UNAVAILABLE", "exception")]
    public void AndroidMessagesAreParsedByKindAndId(string method, string message, string expected, string notExpected)
    {
        string output = Run("native ZenvirixCMS " + method + " " + message);
        Assert.Contains(expected, output);
        Assert.DoesNotContain(notExpected, output);
        // No row may grant coins: the start's 100 stays, even for a reward whose id differs from
        // the one asked.
        Assert.Equal("100", Text("CoinsHolder/TextCoins"));
    }
}
