/*
 * Plays the game through HostRun scripts and checks the text it logs, its look snapshots and its
 * stored ints, then calls GameManager directly with console output captured. In the scripted tests
 * each HostRun runs one or two Play scripts, and Look(n) returns the nth look of the latest Play.
 * The in-process tests each call GameScene.Boot first and share the static PlayerPrefs and
 * RemoteSettings, so two of them put back values they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Endless mode, settings, achievements, ads and analytics, played through the host.</summary>
public class RulesTests
{
    // Level 1's layout (the editor's debug level): the target up left, then the exit to the right.
    const string Win = "touch 540 900;drag 340 1200;wait 0.8;release;wait 0.3;touch 540 900;drag 740 900;wait 1.6;release;wait 2;";
    /// <summary>
    /// A short press and drag at the screen centre; the tests put it right after Win to reach the
    /// success panel of the next level.
    /// </summary>
    const string Next = "touch 540 900;drag 540 1100;wait 0.3;release;wait 2;";

    /// <summary>
    /// Counts non-overlapping hits by splitting, e.g. "xAyA" split on "A" gives three pieces, so 2;
    /// text without the part gives 0.
    /// </summary>
    static int Count(string s, string part) => s.Split(part).Length - 1;

    [Fact]
    public void EndlessFollowsLevel90AndRetryStartsNewRun()
    {
        // Starting at 90 makes the win below lead past the last fixed level into endless play.
        var run = HostRun.AtLevel(90);
        // Win 90, go on to a shuffled layout, die there at once, retry (the editor reloads level 1), win.
        string o = run.Play("wait 2;" + Win + Next + "look;touch 540 900;drag 540 1100;wait 1.5;release;wait 2;tap Retry;wait 2;" + Win + Next + "look", "--editor");
        Assert.Contains("SuccessPanel: \"Level 91\"", run.Look(0));
        // The death in the shuffled layout ends the run with score 0 and records 40 as the level
        // failed on.
        Assert.Contains("analytics endlessfinish time=4 score=0 realFailLevel=40", o);
        Assert.Contains("analytics endlessstart type=restart", o);
        Assert.Contains("score endlessTopScore 1", o);
        Assert.Contains("SuccessPanel: \"Level 92\"", run.Look(1));
        var ints = run.Ints();
        // The stored level stays 91 although the second panel shows Level 92.
        Assert.Equal(91, ints["CurrentLevel"].GetInt32());
        Assert.Equal(1, ints["EndlessBestScore"].GetInt32());
        // The retry starts a fresh run, so the stored endless layout is not the 40 the first run
        // failed on.
        Assert.NotEqual(40, ints["EndlessCurrentLevel"].GetInt32());
    }

    [Fact]
    public void SettingsToggleAndSurviveRestart()
    {
        var run = new HostRun();
        // The first look is taken with the settings open and everything on; the second is taken
        // after all six buttons are tapped.
        string o = run.Play("wait 2;tap settingBtn;wait 0.5;look;tap Music;tap Sound;tap Vibrate;tap Rate;tap Share;tap GameCenter;wait 0.6;look;tap settingMask;wait 0.5;look");
        Assert.Contains("[Music music_on] [settingBtn]", run.Look(0));
        Assert.Contains("[Vibrate vibrate_off] [Sound sound_off] [Music music_off]", run.Look(1));
        Assert.DoesNotContain("[Music", run.Look(2));
        Assert.Contains("music stop", o);
        // Only log text from the Vibrate tap onward is checked, so sounds and taptics from earlier
        // taps don't count; if that text is missing, Substring throws and the test fails.
        string after = o.Substring(o.IndexOf("type=Vibrate"));
        Assert.DoesNotContain("taptic", after);
        Assert.DoesNotContain("sound play", after);
        Assert.Contains("rate url", after);
        Assert.Contains("share I am sneaking", after);
        Assert.Contains("image=1080x1920", after);
        Assert.Contains("achievement show", after);

        // A second launch on the same host checks that the three switches stay off: no music
        // starts and the reopened panel shows them off, and a second tap closes it.
        o = run.Play("wait 2;tap settingBtn;wait 0.5;look;tap settingBtn;wait 0.5;look");
        Assert.DoesNotContain("music play", o);
        Assert.DoesNotContain("taptic", o);
        Assert.Contains("[Vibrate vibrate_off] [Sound sound_off] [Music music_off]", run.Look(0));
        Assert.DoesNotContain("[Music", run.Look(1));
    }

    [Fact]
    public void AchievementReportedOnceAndRankOpensThem()
    {
        // Level 20's achievement is already marked sent, so only Reach40 may be reported.
        var run = new HostRun(new() { ["CurrentLevel"] = 40, ["CurrentShowLevel"] = 40, ["IsSubmit20"] = 1 });
        string o = run.Play("wait 2;tap RankBtn;" + Win + Next + "key F5;wait 2;" + Win + "look", "--editor");
        Assert.Contains("achievement show", o);
        // Two wins and a reload still give just one report.
        Assert.Equal(1, Count(o, "achievement Reach"));
        Assert.Contains("achievement Reach40 100", o);
        Assert.Contains("\"Level 41\" \"Tap to finish\"", run.Look(0));
        Assert.Equal(1, run.Ints()["IsSubmit40"].GetInt32());
    }

    [Fact]
    public void FinishAdBackgroundQuitAndLastDay()
    {
        // An install date one day back makes this launch the second played day.
        string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
        var run = new HostRun(new() { ["CurrentShowLevel"] = 20, ["TotalPlayDay"] = 1, ["PlayedDay"] = 1,
            ["DayPlayTime"] = 50, ["DayPlayCount"] = 3, ["installDate"] = yesterday });
        string o = run.Play("wait 2;" + Win + "pause;wait 3;resume;quit");
        // Launch reports the stored counters of the earlier day as they were seeded.
        Assert.Contains("analytics lastPlay DayCount=1 Day=1 DayPlayTime=50 FinishLevelCount=3 showLevel=20", o);
        Assert.Contains("ad interstitial\nanalytics videoInterstitial level=1 realLevel=1 levelType=A type=finish", o);
        Assert.Contains("analytics background level=1 realLevel=1 time=7 playcount=1 day=2", o);
        // The three-second pause and resume add no second ad.
        Assert.Equal(1, Count(o, "ad interstitial"));
        Assert.Contains("analytics quit level=1", o);
        Assert.Equal(2, run.Ints()["PlayedDay"].GetInt32());
    }
}

/// <summary>GameManager's ad gates and day counters and the endless deck, called in-process.</summary>
public class AdRulesTests
{
    /// <summary>
    /// Swaps Console.Out for a writer and restores it in finally, so a throwing action can't leave
    /// later output captured.
    /// </summary>
    static string Capture(Action action)
    {
        var w = new System.IO.StringWriter();
        var old = Console.Out;
        Console.SetOut(w);
        try { action(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    [Fact]
    public void FinishAdFollowsShownLevel()
    {
        GameScene.Boot();
        int saved = PlayerPrefs.GetInt("CurrentShowLevel", -1);
        // Shown level and expected first log line: 9 and 24 give nothing, 20 an interstitial, 23 a
        // static ad.
        foreach (var (level, ad) in new[] { (9, ""), (20, "ad interstitial"), (23, "ad static"), (24, "") })
        {
            PlayerPrefs.SetInt("CurrentShowLevel", level);
            string o = Capture(GameManager.Instance.ShowFinishInterstitialAdWithLevel);
            Assert.True(ad == "" ? o == "" : o.StartsWith(ad + "\n"), level + ": " + o);
        }
        // Puts back the saved value so other tests sharing PlayerPrefs see it unchanged.
        PlayerPrefs.SetInt("CurrentShowLevel", saved);
    }

    [Fact]
    public void ResumeAdAfterLongOrFourthCountedStay()
    {
        GameScene.Boot();
        // With the interval at 5 seconds, a 5.5 second stay counts as long.
        RemoteSettings.Set("interstitial2_intervaltime", 5);
        RemoteSettings.ForceUpdate();
        // Pauses the engine, runs the scene for s seconds and resumes, returning what was logged.
        string Stay(float s) => Capture(() => { EngineHost.SetPaused(true); GameScene.Run(s); EngineHost.SetPaused(false); });
        Assert.Contains("type=background action=start", Stay(5.5f));
        // Four short stays, one only a second long, bring no ad; the next 2.2 second stay does and
        // the one after does not.
        Assert.DoesNotContain("ad interstitial", Stay(2.2f) + Stay(2.2f) + Stay(1) + Stay(2.2f));
        Assert.Contains("ad interstitial", Stay(2.2f));
        Assert.DoesNotContain("ad interstitial", Stay(2.2f));
        // Set back to 300 so later tests get the longer interval.
        RemoteSettings.Set("interstitial2_intervaltime", 300);
        RemoteSettings.ForceUpdate();
    }

    [Fact]
    public void NewDaySendsLastDayOnce()
    {
        GameScene.Boot();
        string today = DateTime.Today.ToString("yyyy-MM-dd");
        // SetDay is private, so reflection calls it on the live instance.
        Func<string> setDay = () => Capture(() => typeof(GameManager).GetMethod("SetDay", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameManager.Instance, null));
        PlayerPrefs.DeleteKey(today);
        PlayerPrefs.DeleteKey("installDate");
        PlayerPrefs.SetInt("TotalPlayDay", 0);
        // With no install date, the first call stores today and sends no lastPlay.
        Assert.DoesNotContain("lastPlay", setDay());
        Assert.Equal(today, PlayerPrefs.GetString("installDate"));

        // Back three days after install, having played on one day.
        PlayerPrefs.DeleteKey(today);
        PlayerPrefs.SetString("installDate", DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
        PlayerPrefs.SetInt("DayPlayTime", 70);
        PlayerPrefs.SetInt("DayPlayCount", 5);
        Assert.Contains("analytics lastPlay DayCount=1 Day=1 DayPlayTime=70 FinishLevelCount=5", setDay());
        // Install three days back makes today day 4, as the install day counts as day 1.
        Assert.Equal(4, PlayerPrefs.GetInt("PlayedDay"));
        Assert.Equal(2, PlayerPrefs.GetInt("TotalPlayDay"));
        // Both day counters are cleared once reported.
        Assert.Equal(0, PlayerPrefs.GetInt("DayPlayTime") + PlayerPrefs.GetInt("DayPlayCount"));

        Assert.DoesNotContain("lastPlay", setDay());
        // The second call the same day only raises today's count, from 1 to 2, and sends nothing.
        Assert.Equal(2, PlayerPrefs.GetInt(today));
        Assert.Equal(2, PlayerPrefs.GetInt("TotalPlayDay"));
    }
}
