/*
 * Drives the example through Game.Start and Game.Run, then checks the play scene's scripts through
 * their fields, the stored PlayerPrefs values and the lines the stubs print. The constructor wipes
 * PlayerPrefs and sends the console to a fresh writer, so every test starts with no saved state
 * and Printed counts only its own output. Saved values a test needs are set before Game.Start, or
 * after it where the scene's start would overwrite them, as with energy. Play checks only that
 * each line was accepted; outcomes are read afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's typed lines on a fresh play scene and reads what it shows and prints.
public class GameTests
{
    readonly StringWriter printed = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(printed);
    }

    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.NotEqual(Game.Usage, Game.Run(line));
        }
    }

    // A shot that scores 2 and is banked, then a shot carried off the field with nothing scored.
    static void ScoreTwoThenFail()
    {
        // wait 7 is 210 frames, past the six seconds after which the round flow test sees a shot
        // banked; ball 4 then carries the second shot off the field.
        Play("hold 0", "hit net", "wait 7", "hold 0", "ball 4", "wait 0.1");
    }

    int Printed(string text)
    {
        // Escaped, so the text matches literally; this counts occurrences anywhere in the output,
        // not lines.
        return Regex.Matches(printed.ToString(), Regex.Escape(text)).Count;
    }

    static bool Shown(string name)
    {
        return Game.objects[name].activeInHierarchy;
    }

    static logic Logic => Game.objects["Main Camera"].GetComponent<logic>();
    static ballScript Shot => Game.objects["ball"].GetComponent<ballScript>();
    static Vector3 Velocity => Game.objects["ball"].GetComponent<Rigidbody>().velocity;

    [Fact]
    public void RoundSetupPlacesKeeperAndCoinEachShotAndCountsTheRound()
    {
        Game.Start();
        for (int shot = 0; shot < 3; shot++)
        {
            float x = Game.objects["keeper"].transform.position.x;
            Assert.InRange(x, -1.25f, 1.22f);
            // The coin's height follows the keeper's x: x = 0.8 puts it at 0.8, x = -1 at 0.5.
            Assert.Equal(x < 0 ? -x - 0.5f : x, Game.objects["coin"].transform.position.y, 4);
            Play("hold 0", "hit poll", "wait 7");
        }
        // Three shots yet one game played: the count is per round, not per shot.
        Assert.Equal(1, PlayerPrefs.GetInt("gameplayed"));
    }

    [Fact]
    public void ChargeAndShotPushTheBallWithTheChargeOfEachShot()
    {
        Game.Start();
        Input.held = true;
        Engine.Frame();
        Assert.True(Shown("PowerBall"));
        Input.held = false;
        // Since AddForce adds a fiftieth of the force, the velocity (1.9, 6.7) after 37 held
        // frames means a push of (95, 335).
        Play("hold 37");
        Assert.Equal((1.9f, 6.7f), ((float)Math.Round(Velocity.x, 4), (float)Math.Round(Velocity.y, 4)));
        Assert.False(Shown("PowerBall") || Shown("startTxt"));
        // Holding while the ball flies adds nothing: y stays 6.7.
        Play("hold 10");
        Assert.Equal(6.7f, Velocity.y, 4);
        Play("hit poll", "wait 7", "hold 20");
        // 20 frames give (1, 3), a push of (50, 150), with nothing left over from the first shot's
        // velocity.
        Assert.Equal((1f, 3f), ((float)Math.Round(Velocity.x, 4), (float)Math.Round(Velocity.y, 4)));
    }

    [Fact]
    public void ChargeStopsAtItsCapsAndNotOnceFailedAndPowerShowsTheIndicator()
    {
        PlayerPrefs.SetInt("power", 1);
        Game.Start();
        Assert.True(Shown("indicatorball") && Shown("indicatorline"));
        Play("hold 200");
        // 200 frames stop at velocity (5, 10), a push of (250, 500), the charge's caps.
        Assert.Equal((5f, 10f), (Velocity.x, Velocity.y));
        Play("wait 7", "hold 10");
        Assert.True(Logic.failed);
        // After the scoreless shot fails the round, holding 10 frames pushes nothing.
        Assert.Equal((0f, 0f), (Velocity.x, Velocity.y));
    }

    [Fact]
    public void ShotContactsScoreShowTheirTextsAndSound()
    {
        Game.Start();
        Play("hold 0", "hit floor", "hit poll", "hit net", "ball 3", "hit coin");
        Assert.Equal(0.4f, Velocity.x, 4);
        Assert.Equal(4, Shot.counter);
        Assert.True(Shown("posttxt") && Shown("goaltxt") && Shown("nettxt"));
        Assert.False(Shown("coin"));
        Assert.True(Shot.coinhit);
        Assert.Equal((1, 1, 1), (Printed("sound bounce"), Printed("sound poll"), Printed("sound success")));
    }

    [Fact]
    public void NetCountsOncePostEachTimeAndKeeperDeflectsOnlyWhileScoreless()
    {
        PlayerPrefs.SetInt("mute", 1);
        Game.Start();
        Play("hold 0", "hit keeperfront", "hit keeperback");
        // Keeper contacts while nothing is scored leave the ball at (0, 8).
        Assert.Equal((0f, 8f), (Velocity.x, Velocity.y));
        Play("hit net", "hit net", "hit keeperfront", "hit floor", "hit poll", "hit poll", "ball 3", "ball 3.4");
        // Once scored, the keeper contact, the floor and the moves to x 3 and 3.4 leave that
        // velocity unchanged.
        Assert.Equal((0f, 8f), (Velocity.x, Velocity.y));
        Assert.Equal(5, Shot.counter);
        // With mute set to 1, no sound line is printed at all.
        Assert.Equal(0, Printed("sound"));
    }

    [Fact]
    public void RoundFlowBanksAfterSixSecondsAndEndsOnAScorelessShot()
    {
        Game.Start();
        // wait 6 is 180 frames, long enough for the score 3 and one coin to be banked with the
        // money sound.
        Play("hold 0", "hit net", "ball 3", "hit coin", "wait 6");
        Assert.Equal(("3", "1"), (Logic.counterTxt.text, Logic.moneyTxt.text));
        Assert.Equal(1, Printed("sound money"));
        Assert.Equal((-1.95f, -1.315f), (Game.objects["ball"].transform.position.x, Game.objects["ball"].transform.position.y));
        Assert.True(Shown("coin") && !Shown("goaltxt") && !Shown("nettxt"));
        // A shot with no contact fails the round within 183 frames.
        Play("hold 0", "wait 6.1");
        Assert.True(Logic.failed);
    }

    [Fact]
    public void LeavingTheFieldFailsOnlyAScorelessShotAndItsCoinIsNotBanked()
    {
        Game.Start();
        Play("hold 0", "hit poll", "ball 4");
        Assert.False(Logic.failed);
        Play("wait 7", "hold 0", "hit coin", "ball 4", "wait 7");
        Assert.True(Logic.failed);
        // The coin hit on the failed shot is not added to the stored coin count.
        Assert.Equal(0, PlayerPrefs.GetInt("coin"));
    }

    [Fact]
    public void RoundEndShowsTheFailPanelOnceWithScoreAndNewBest()
    {
        Game.Start();
        ScoreTwoThenFail();
        Play("wait 1");
        // Best starts at 0 after DeleteAll, so the score 2 is a new best.
        Assert.Equal(("2", "2"), (Logic.scoretxt.text, Logic.besttxt.text));
        Assert.True(Shown("faildCA") && Shown("newBestImg") && Shown("retry") && !Shown("playCA"));
        Assert.Equal(1, Printed("leaderboard submit LEADERBOARD_ID 2"));
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(2, false)]
    public void BestAndSubmitOnlyWhenStrictlyHigher(int best, bool higher)
    {
        PlayerPrefs.SetInt("best", best);
        Game.Start();
        ScoreTwoThenFail();
        Assert.Equal(higher, Shown("newBestImg"));
        Assert.Equal(higher ? 1 : 0, Printed("leaderboard submit"));
        Assert.Equal("2", Logic.besttxt.text);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void RetryIsHiddenAtNoEnergyUnlessEnergyIsUnlimited(int noenergy, bool shown)
    {
        PlayerPrefs.SetInt("noenergy", noenergy);
        Game.Start();
        // Set after Start, since the play scene fills energy to 10 when none is stored.
        PlayerPrefs.SetInt("energy", 0);
        ScoreTwoThenFail();
        Assert.Equal(shown, Shown("retry"));
        Play("click retry");
        // The click reaches logic only when retry is shown, and only then is play loaded.
        Assert.Equal(shown ? 1 : 0, Printed("level play"));
    }

    [Theory]
    [InlineData(5, 0, 1, 0)]
    [InlineData(4, 0, 0, 5)]
    [InlineData(5, 1, 0, 5)]
    public void InterstitialOnTheSixthFinishedRoundUnlessAdsAreOff(int readyad, int noads, int ads, int readyadAfter)
    {
        PlayerPrefs.SetInt("readyad", readyad);
        PlayerPrefs.SetInt("noads", noads);
        Game.Start();
        ScoreTwoThenFail();
        Assert.Equal(ads, Printed("ad interstitial"));
        // readyad 5 gives an ad and goes to 0; 4 goes to 5 with no ad; with noads set it stays at
        // 5 and no ad shows.
        Assert.Equal(readyadAfter, PlayerPrefs.GetInt("readyad"));
    }

    [Fact]
    public void AchievementsUnlockAtEachThresholdReached()
    {
        // 999 games before, so this round makes 1000; the 25 post hits carry the score past 5, 10
        // and 25, unlocked in that order.
        PlayerPrefs.SetInt("gameplayed", 999);
        Game.Start();
        Play("hold 0");
        Play(Enumerable.Repeat("hit poll", 25).ToArray());
        Play("wait 7", "hold 0", "ball 4", "wait 0.1");
        string[] unlocked = Regex.Matches(printed.ToString(), "achievement (\\S+)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "ACHIEVEMENT_ID_GAMES_1000", "ACHIEVEMENT_ID_SCORE_5", "ACHIEVEMENT_ID_SCORE_10", "ACHIEVEMENT_ID_SCORE_25" }, unlocked);
    }

    [Fact]
    public void RetrySpendsEnergyStampsTheRefillAndLoadsPlayAfresh()
    {
        Game.Start();
        ScoreTwoThenFail();
        GameObject failedRound = Game.objects["Main Camera"];
        Play("click retry", "wait 0.1");
        Assert.Equal(9, PlayerPrefs.GetInt("energy"));
        // time1 holds DateTime.ToBinary as a string, here stamped within a minute of the retry.
        Assert.InRange(DateTime.Now - DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("time1", "null"))), TimeSpan.Zero, TimeSpan.FromMinutes(1));
        // The failed round's camera is destroyed, so it converts to false.
        Assert.True(!failedRound && Game.objects["Main Camera"] && !Logic.failed);
        Assert.Equal(2, PlayerPrefs.GetInt("gameplayed"));
    }

    [Fact]
    public void EnergyStartsAtTenAndRefillsOneUnitPerFiveMinutesCountedOnce()
    {
        Game.Start();
        Assert.Equal(10, PlayerPrefs.GetInt("energy"));
        PlayerPrefs.SetInt("energy", 5);
        PlayerPrefs.SetString("time1", DateTime.Now.AddMinutes(-12).ToBinary().ToString());
        Play("wait 1");
        // Twelve minutes are two whole five-minute units: energy 5 becomes 7 and timecount 2.
        Assert.Equal((7, 2), (PlayerPrefs.GetInt("energy"), PlayerPrefs.GetInt("timecount")));
        // Stamped in January, 12 minutes before this time of day, with all whole days already granted.
        DateTime now = DateTime.Now;
        DateTime january = now.AddMonths(1 - now.Month);
        // 288 five-minute units make a day, so only the two units of the last 12 minutes are new.
        int granted = (now - january).Days * 288;
        PlayerPrefs.SetInt("energy", 5);
        PlayerPrefs.SetInt("timecount", granted);
        PlayerPrefs.SetString("time1", january.AddMinutes(-12).ToBinary().ToString());
        Play("wait 1");
        Assert.Equal((7, granted + 2), (PlayerPrefs.GetInt("energy"), PlayerPrefs.GetInt("timecount")));
    }

    [Theory]
    [InlineData(15, 0, 10)]
    [InlineData(-3, 0, 0)]
    [InlineData(9, 12, 10)]
    [InlineData(3, 60 * 24 * 400, 10)]
    public void EnergyKeepsItsRangeAndFullOrANewYearClearsTheStamp(int energy, int stampMinutesAgo, int energyAfter)
    {
        Game.Start();
        PlayerPrefs.SetInt("energy", energy);
        PlayerPrefs.SetString("time1", stampMinutesAgo == 0 ? "null" : DateTime.Now.AddMinutes(-stampMinutesAgo).ToBinary().ToString());
        Play("wait 0.1");
        // 15 is cut to 10 and -3 raised to 0; 9 with two units owed reaches 10 and stops; 400 days
        // back crosses into a new year.
        Assert.Equal(energyAfter, PlayerPrefs.GetInt("energy"));
        Assert.Equal(("null", 0), (PlayerPrefs.GetString("time1", "null"), PlayerPrefs.GetInt("timecount")));
    }

    [Fact]
    public void ConnectReachesPlayServicesAndLogsTheConnectedEvent()
    {
        Game.Start();
        // Connect is not a fail-panel button, so it reaches the scripts as a tapped GUI label.
        Play("click Connect");
        Assert.Equal(1, Printed("Player Connected Event received"));
    }

    [Fact]
    public void HomeLoadsTheMainMenu()
    {
        Game.Start();
        ScoreTwoThenFail();
        Play("click home");
        Assert.Equal(1, Printed("level mainMenu"));
        // mainMenu has no builder, so the scene is left empty and the old camera is destroyed.
        Assert.False(Game.objects["Main Camera"]);
    }

    [Fact]
    public void LeaderboardIsShown()
    {
        Game.Start();
        ScoreTwoThenFail();
        Play("click leader");
        Assert.Equal(1, Printed("leaderboard show LEADERBOARD_ID"));
    }

    [Fact]
    public void ShareSendsTheScoreToFacebookAndTwitter()
    {
        Game.Start();
        ScoreTwoThenFail();
        Play("click face", "click tweet");
        Assert.Equal(1, Printed("share facebook.katana: I did 2 on"));
        Assert.Equal(1, Printed("share twi: I did 2 on"));
    }

    [Fact]
    public void KeeperPosesLeaveOnePoseShown()
    {
        Game.Start();
        Play("wait 1");
        // After 30 frames only the last pose, var6, is still shown.
        Assert.Equal(new[] { "var6" }, new[] { "var3", "var4", "var5", "var6" }.Where(Shown));
    }

    [Fact]
    public void MusicPlaysOnceAcrossLevelLoadsAndStopsWhenMuted()
    {
        Game.Start();
        ScoreTwoThenFail();
        Play("click retry", "wait 0.1");
        // Retry reloaded play, yet only one object tagged MM exists.
        Assert.Single(Engine.scene, g => g.tag == "MM");
        PlayerPrefs.SetInt("mute", 1);
        Play("wait 0.1");
        Assert.DoesNotContain(Engine.scene, g => g.tag == "MM");
    }
}
