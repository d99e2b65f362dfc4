/*
 * Tunes interstitial ad frequency from remote settings and records play-time analytics. Awake
 * subscribes to remote-setting updates and applies the current values. A coroutine then forces
 * another update a second later, reapplies the values and runs the once-per-launch day bookkeeping
 * in SetDay. Pause, resume and quit events add the session's play time and play count to per-day
 * PlayerPrefs totals and send analytics events, with separate event names for endless mode. The ad
 * methods gate interstitials by level, elapsed real time and counters, and a resume ad also
 * restarts the finish-ad timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Inspector values are only starting values: OnRemoteSettingsUpadated overwrites them with
    /// remote values or the GetInt defaults, so interstitial1_levelCount becomes 10, not 5, when
    /// the key is absent.
    /// </summary>
    [SerializeField]
    private int startlevel = 11;

    [SerializeField]
    private int interstitial1_intervaltime = 300;

    [SerializeField]
    private int interstitial1_levelCount = 5;

    [SerializeField]
    private int interstitial2_intervaltime = 300;

    [SerializeField]
    private int interstitial2_intervalcount = 4;

    /// <summary>
    /// Added into DayPlayCount when the app pauses or quits, and reset to 0 on resume; this class
    /// never increments it.
    /// </summary>
    public int playcountBeforeEnterbackground;
    /// <summary>
    /// Real time of the last resume; it stays 0 until the first resume, so the first session is
    /// measured from startup.
    /// </summary>
    private float playtimeBeforeEnterbackground;

    /// <summary>
    /// Real time when a finish or resume interstitial was last shown, compared against
    /// interstitial1_intervaltime.
    /// </summary>
    private float FinishInterstitialAdIntervalTime;
    /// <summary>
    /// Compared against interstitial1_levelCount and reset to 0 when a finish interstitial is
    /// shown; it is not incremented here.
    /// </summary>
    public int levelFinishCount;

    /// <summary>
    /// Set at every pause and read on resume, so the difference is how long the app stayed in the
    /// background.
    /// </summary>
    private float gamePauseTime;
    private int gamePauseCount;

    public bool isLevelTypeA = true;
    public bool isFinishStop = true;

    void Awake()
    {
        InitRemoteSetting();
        // Applies values right away rather than waiting for the Updated event.
        OnRemoteSettingsUpadated();

        Debug.Log("GameManager.Awake");

        StartCoroutine(WaitToInitRemoteSetting());
    }

    public void Init() { }

    void InitRemoteSetting()
    {
        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(OnRemoteSettingsUpadated);

        RemoteSettings.ForceUpdate();
    }

    void OnRemoteSettingsUpadated()
    {
        GameApplication.Instance.InitRemoteSetting();

        startlevel = RemoteSettings.GetInt("interstitial1_startlevel", 11);

        interstitial1_intervaltime = RemoteSettings.GetInt("interstitial1_intervaltime", 300);
        interstitial1_levelCount = RemoteSettings.GetInt("interstitial1_levelCount", 10);

        interstitial2_intervaltime = RemoteSettings.GetInt("interstitial2_intervaltime", 300);
        interstitial2_intervalcount = RemoteSettings.GetInt("interstitial2_intervalcount", 4);

        isLevelTypeA = RemoteSettings.GetBool("isUseLevelTypeA", true);
        isFinishStop = RemoteSettings.GetBool("isFinishStop", true);
    }

    IEnumerator WaitToInitRemoteSetting()
    {
        yield return new WaitForSeconds(1f);

        // Forces another fetch and reapplies the settings a frame later, whether or not the
        // Updated event fired.
        RemoteSettings.ForceUpdate();

        yield return null;

        OnRemoteSettingsUpadated();

        GameApplication.Instance.ShowBanner(false);

        SetDay();
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Rounded seconds since the last resume; for example, pausing at 500.4 after resuming
            // at 200.0 adds 300 to DayPlayTime.
            int playtime = Mathf.RoundToInt(Time.realtimeSinceStartup - playtimeBeforeEnterbackground);
            PlayerPrefs.SetInt("DayPlayTime", PlayerPrefs.GetInt("DayPlayTime", 0) + playtime);
            PlayerPrefs.SetInt("DayPlayCount", PlayerPrefs.GetInt("DayPlayCount", 0) + playcountBeforeEnterbackground);

            if (LevelManager.Instance.IsEndlessMode())
            {
                GameApplication.Instance.UnityAnalyticsCustom("endlessBackground", new Dictionary<string, object>
                {
                    {"time", playtime},
                    {"playcount", playcountBeforeEnterbackground},
                    {"day", PlayerPrefs.GetInt("TotalPlayDay", 0)},
                    {"levelType", isLevelTypeA == true ? "A" : "B"},
                    {"bestScore", LevelManager.Instance.GetBestEndlessScore()},
                });
            }
            else
            {
                GameApplication.Instance.UnityAnalyticsCustom("background", new Dictionary<string, object>
                {
                    {"level", LevelManager.Instance.GetCurrentLevel()},
                    {"realLevel", LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel())},
                    {"time", playtime},
                    {"playcount", playcountBeforeEnterbackground},
                    {"day", PlayerPrefs.GetInt("TotalPlayDay", 0)},
                    {"levelType", isLevelTypeA == true ? "A" : "B"},
                });
            }

            // Every pause counts toward the resume-ad threshold; ShowResumeInterstitialAd takes
            // one back if the app returns within 2 seconds.
            gamePauseCount++;
            gamePauseTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Runs before the baseline reset below, while gamePauseTime still holds the moment of
            // this pause.
            ShowResumeInterstitialAd();

            playcountBeforeEnterbackground = 0;
            playtimeBeforeEnterbackground = Time.realtimeSinceStartup;
        }
    }

    private void OnApplicationQuit()
    {
        int playtime = Mathf.RoundToInt(Time.realtimeSinceStartup - playtimeBeforeEnterbackground);
        PlayerPrefs.SetInt("DayPlayTime", PlayerPrefs.GetInt("DayPlayTime", 0) + playtime);
        PlayerPrefs.SetInt("DayPlayCount", PlayerPrefs.GetInt("DayPlayCount", 0) + playcountBeforeEnterbackground);

        if (LevelManager.Instance.IsEndlessMode())
        {
            GameApplication.Instance.UnityAnalyticsCustom("endlessQuit", new Dictionary<string, object>
            {
                {"time", playtime},
                {"playcount", playcountBeforeEnterbackground},
                {"day", PlayerPrefs.GetInt("TotalPlayDay", 0)},
                {"levelType", isLevelTypeA == true ? "A" : "B"},
                {"bestScore", LevelManager.Instance.GetBestEndlessScore()},
            });
        }
        else
        {
            GameApplication.Instance.UnityAnalyticsCustom("quit", new Dictionary<string, object>
            {
                {"level", LevelManager.Instance.GetCurrentLevel()},
                {"realLevel", LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel())},
                {"time", playtime},
                {"playcount", playcountBeforeEnterbackground},
                {"day", PlayerPrefs.GetInt("TotalPlayDay", 0)},
                {"levelType",  isLevelTypeA == true ? "A" : "B"},
            });
        }
    }

    /// <summary>
    /// Skips below startlevel. Beyond it, shows an ad once interstitial1_intervaltime seconds have
    /// passed since the last one or interstitial1_levelCount levels were finished, whichever comes
    /// first; with 300 and 10, finishing 10 levels in 120 seconds triggers it.
    /// </summary>
    public void ShowFinishInterstitialAd()
    {
        if (startlevel > LevelManager.Instance.GetCurrentLevel())
        {
            return;
        }

        if (Time.realtimeSinceStartup - FinishInterstitialAdIntervalTime < interstitial1_intervaltime && levelFinishCount < interstitial1_levelCount)
        {
            return;
        }

        // Both counters restart only when an ad is actually shown.
        levelFinishCount = 0;
        FinishInterstitialAdIntervalTime = Time.realtimeSinceStartup;

        GameApplication.Instance.ShowInterstitialAd();
        GameApplication.Instance.UnityAnalyticsCustom("interstitial", new Dictionary<string, object>
        {
            {"level", LevelManager.Instance.GetCurrentLevel()},
            {"realLevel", LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel())},
            {"levelType", GameManager.Instance.isLevelTypeA == true ? "A" : "B"},
            {"type","finish"},
            {"action","start"}
        });
    }

    /// <summary>
    /// Uses the shown level: nothing below 10, a video interstitial on every multiple of 10, and a
    /// static one when the last digit is 3, 6 or 9; for example, 20 gives video, 13 and 19 give
    /// static, and 11 gives nothing.
    /// </summary>
    public void ShowFinishInterstitialAdWithLevel()
    {
        int level = LevelManager.Instance.GetShowLevel();
        if (level < 10)
        {
            return;
        }

        if (level % 10 == 0)
        {
            GameApplication.Instance.ShowInterstitialAd();
            GameApplication.Instance.UnityAnalyticsCustom("videoInterstitial", new Dictionary<string, object>
            {
                {"level", LevelManager.Instance.GetCurrentLevel()},
                {"realLevel", LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel())},
                {"levelType", isLevelTypeA == true ? "A" : "B"},
                {"type","finish"},
                {"action","start"}
            });
        }
        else if (level % 10 % 3 == 0)
        {
            GameApplication.Instance.ShowStaticInterstitialAd();
            GameApplication.Instance.UnityAnalyticsCustom("staticInterstitial", new Dictionary<string, object>
            {
                {"level", LevelManager.Instance.GetCurrentLevel()},
                {"realLevel", LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel())},
                {"levelType", isLevelTypeA == true ? "A" : "B"},
                {"type","finish"},
                {"action","start"}
            });
        }
    }

    public void ShowResumeInterstitialAd()
    {
        // A pause shorter than 2 seconds is taken back from gamePauseCount, so brief interruptions
        // do not count.
        if (Time.realtimeSinceStartup - gamePauseTime < 2f)
        {
            gamePauseCount--;
        }

        // Shows an ad when the app stayed in the background at least interstitial2_intervaltime
        // seconds or the pause count reached interstitial2_intervalcount; with a count of 4, the
        // fourth pause of 2 seconds or more triggers it.
        if (Time.realtimeSinceStartup - gamePauseTime >= interstitial2_intervaltime || gamePauseCount >= interstitial2_intervalcount)
        {
            gamePauseTime = Time.realtimeSinceStartup;
            gamePauseCount = 0;
        }
        else
        {
            return;
        }

        // Restarts the finish-ad interval too, so ShowFinishInterstitialAd then waits a full
        // interval unless the level count is reached.
        FinishInterstitialAdIntervalTime = Time.realtimeSinceStartup;

        GameApplication.Instance.ShowInterstitialAd();
        GameApplication.Instance.UnityAnalyticsCustom("videoInterstitial", new Dictionary<string, object>
        {
            {"level", LevelManager.Instance.GetCurrentLevel()},
            {"realLevel", LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel())},
            {"levelType", isLevelTypeA == true ? "A" : "B"},
            {"type","background"},
            {"action","start"}
        });
    }

    /// <summary>
    /// Counts launches per day under a key made from today's date; the first launch of a day
    /// reports the previous day and advances the day counters.
    /// </summary>
    void SetDay()
    {
        string today = DateUtils.GetDateToday();
        int playedToday = PlayerPrefs.GetInt(today, 0);

        // SendLastDayInfo runs before PlayedDay and TotalPlayDay are rewritten, so it reports the
        // previous play day's values.
        if (playedToday == 0)
        {
            if (PlayerPrefs.GetString("installDate", "") == "")
            {
                PlayerPrefs.SetString("installDate", today);
            }

            SendLastDayInfo();

            // Calendar days since install, counting the install day as 1, while TotalPlayDay
            // counts only days with a launch; installing three days ago and skipping the two days
            // between gives PlayedDay 4 and TotalPlayDay 2.
            int PlayedDay = DateUtils.diffDay(PlayerPrefs.GetString("installDate"), DateUtils.GetDateToday()) + 1;
            PlayerPrefs.SetInt("PlayedDay", PlayedDay);

            int totalPlayDay = PlayerPrefs.GetInt("TotalPlayDay", 0) + 1;
            PlayerPrefs.SetInt("TotalPlayDay", totalPlayDay);
        }

        playedToday++;
        PlayerPrefs.SetInt(today, playedToday);
    }

    void SendLastDayInfo()
    {
        int DayCount = PlayerPrefs.GetInt("TotalPlayDay", 0);

        // TotalPlayDay is 0 only before any play day has been recorded, so nothing is sent on the
        // very first launch.
        if (DayCount == 0)
        {
            return;
        }

        string installDate = PlayerPrefs.GetString("installDate");
        int PlayedDay = PlayerPrefs.GetInt("PlayedDay", 0);
        int DayPlayTime = PlayerPrefs.GetInt("DayPlayTime", 0);
        string EndLevel = PlayerPrefs.GetString("EndLevel", "");
        int FinishLevelCount = PlayerPrefs.GetInt("DayPlayCount", 0);

        GameApplication.Instance.UnityAnalyticsCustom("lastPlay", new Dictionary<string, object>
        {
            {"DayCount", DayCount},
            {"Day", PlayedDay},
            {"DayPlayTime", DayPlayTime},
            {"FinishLevelCount",FinishLevelCount},
            {"showLevel", LevelManager.Instance.GetShowLevel()},
            {"level", LevelManager.Instance.GetCurrentLevel()},
            {"realLevel", LevelManager.Instance.GetRealLevel(LevelManager.Instance.GetCurrentLevel())},
            {"bestScore", LevelManager.Instance.GetBestEndlessScore()},
            {"levelType", isLevelTypeA == true ? "A" : "B"},
        });

        // Clears the day accumulators so the new day's pause and quit totals start from zero.
        PlayerPrefs.SetInt("DayPlayTime", 0);
        PlayerPrefs.SetInt("DayPlayCount", 0);
    }
}
