// The level's rules, related cases grouped: stars and the fill-star price, difficulty, hint prices, the bonus
// multiplier, the time-attack end, anagrams, the forced pause. Helpers: LevelTest (LevelTests.cs).
using System.Linq;
using UnityEngine;
using Xunit;

// World 1's levels all open, every tutorial done.
public class LevelRulesTests : LevelTest
{
    public LevelRulesTests() : base(AllOpen, true) { }

    // Level 1's stars at 200, 400, 600, 1000, 1500 points in all; the next star's price (20, 30, 40, 50, 60 coins)
    // falls with the points already toward it. Each case: points and stars saved before, then 600 points won.
    [Theory]
    [InlineData(0, 0, "3/5", "400", "50", "600,3")] // exactly three stars' points
    [InlineData(350, 1, "3/5", "50", "7", "950,3")] // 350 of 400 toward the fourth: 50 - 43
    [InlineData(1000, 4, "5/5", null, null, "1600,5")] // all five: nothing to fill
    public void StarsFollowThePointsAndTheFillStarPriceFallsWithProgress(int points, int stars, string shown, string toNext, string price, string saved)
    {
        GlobalVariables.levelPoints[0][0] = points;
        GlobalVariables.levelStars[0][0] = stars;
        Play(0);
        FindAll(5.5f); // six finds, no bonus: 600 points
        string finish = Run("show LevelFinish");
        Assert.Contains("StarsCollectedText \"" + shown + "\"", finish);
        Assert.Contains("string\tStarsPoints_World0\t" + saved + "#", Run("prefs"));
        if (toNext != null) Assert.Contains("NumberHolderP/TextNumber \"" + toNext + "\"", finish);
        else Assert.Contains("FiveStarsHolder\n", finish);
        if (price != null) Assert.Contains("FillStarPriceText \"" + price + "\"", finish);
        else Assert.Contains("FillStarHolder (off)", finish);
    }

    // Each finished level asks for more objects next time: 6, 8, then 10 at most.
    [Theory]
    [InlineData("0", 6, "1")]
    [InlineData("1", 8, "2")]
    [InlineData("2", 10, "2")]
    public void EachFinishedLevelRaisesItsDifficulty(string difficulty, int objects, string next)
    {
        PlayerPrefs.SetString("Difficulties_World0", difficulty + ",0,0,0,0,0,0,0,0,0");
        Play(0);
        string played = FindAll(0.5f);
        Assert.Equal(objects, Count(played, "sound: \\w*Click"));
        Assert.Contains("string\tDifficulties_World0\t" + next + ",0,0,", Run("prefs"));
    }

    // A hint costs 20 coins (10 in anagram mode); with fewer the watch-video popup opens instead.
    [Theory]
    [InlineData(0, 20, true)]
    [InlineData(0, 19, false)]
    [InlineData(4, 10, true)]
    [InlineData(4, 9, false)]
    public void HintNeedsItsPriceHalfInAnagramMode(int mode, int coins, bool hinted)
    {
        Play(mode);
        GlobalVariables.coins = coins;
        string pressed = Run("call GameplayManager HintButtonPressed", "wait 0.5");
        Assert.Equal(hinted, pressed.Contains("sound: HintClicked"));
        Assert.Equal(hinted, Run("show WatchVideo 0").Contains("(off)"));
        Assert.Equal(hinted ? 0 : coins, GlobalVariables.coins);
    }

    // Finds within 5 s of each other raise the multiplier (x1 to x5 at most) and earn 2 coins instead of 1.
    [Theory]
    [InlineData(4.8f, "X 1,X 2,X 3,X 4,X 5,X 5", "2000", "11")]
    [InlineData(5.2f, "X 1,X 1,X 1,X 1,X 1,X 1", "600", "6")]
    public void QuickFindsMultiplyPointsUpToFiveTimes(float between, string multipliers, string score, string coins)
    {
        Play(0);
        FindAll(between);
        string shown = Run("show HitPool");
        Assert.Equal(multipliers, string.Join(",", System.Text.RegularExpressions.Regex.Matches(shown, "X \\d").Select(m => m.Value)));
        string finish = Run("show LevelFinish");
        Assert.Contains("TextScore \"" + score + "\"", finish);
        Assert.Contains("NumberHolderC/TextNumber \"" + coins + "\"", finish);
    }

    // Time attack ends when its minute of play is over, not before (paused time does not count), and once; the
    // points won count.
    [Fact]
    public void TimeAttackEndsOnceAfterAMinuteOfPlay()
    {
        Play(1);
        Run("tapobject " + Listed()[0], "key Escape", "wait 30", "key Escape");
        Assert.DoesNotContain("sound: LevelFinished", Run("wait 50"));
        string end = Run("wait 12");
        Assert.Equal(1, Count(end + Run("wait 10"), "sound: LevelFinished"));
        Assert.Contains("TextScore \"100\"", Run("show LevelFinish"));
        Assert.Contains("string\tStarsPoints_World0\t0,0#100,0#", Run("prefs"));
    }

    // In anagram mode every object's anagram has its word's letters in another order, in each alphabet.
    [Theory]
    [InlineData("en")]
    [InlineData("ru")]
    public void AnagramsDifferFromTheirWords(string language)
    {
        Run("call LevelSelectManager ClickedOnLanguage " + language);
        Play(4);
        ObjectProperties[] objects = Obj("ObjectsHolder").transform.Cast<Transform>().Select(t => t.GetComponent<ObjectProperties>()).ToArray();
        Assert.Equal(40, objects.Length);
        foreach (ObjectProperties o in objects)
        {
            Assert.NotEqual(o.translation, o.anagram);
            Assert.Equal(o.translation.ToLowerInvariant().OrderBy(c => c), o.anagram.ToLowerInvariant().OrderBy(c => c));
        }
        Assert.Contains(Listed()[0], objects.Select(o => o.anagram)); // the list shows them
    }

    // Misses less than a second apart: the fifth in a row forces a pause with a countdown; slower misses never do.
    [Theory]
    [InlineData(4, 0f, false)]
    [InlineData(5, 0f, true)]
    [InlineData(8, 1.1f, false)]
    public void RepeatedQuickMissesForceAPause(int misses, float apart, bool paused)
    {
        Play(0);
        string other = Obj("ObjectsHolder").transform.Cast<Transform>().Select(t => t.name).First(n => !Listed().Contains(n));
        Run("tapobject " + Listed()[0]); // a find: no miss counted before
        for (int i = 0; i < misses; i++)
            Run("tapobject " + other, "wait " + apart.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.Equal(paused, Run("show PausePanel").Contains("CounterText \"5\""));
    }
}
