// Stand-in for the maker's framework (MTApplication): the app services the game calls (sign-in,
// notifications, haptics, analytics, ads, rating, share, achievements). No real service is reached:
// each call prints one line; nothing is ever bought.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class MTApplication
{
    public enum TapticImpactType { Light, Medium, Heavy }
}

public class MTApplicationImp : MonoBehaviour
{
    // Whether the rewarded-ad stand-in has an ad to show; a test may set it false.
    public static bool rewardedAdReady = true;

    static bool sRemoteFetchStarted;

    public bool leaderboardSupported { get { return true; } }

    protected virtual void Awake()
    {
        // The application object lives for the whole run (GameApplication caches it with ??).
        DontDestroyOnLoad(gameObject);
        InitRemoteSetting();
    }

    static void Print(string line)
    {
        Console.WriteLine(line);
    }

    public void Login()
    {
        Social.localUser.Authenticate(success => { });
    }

    public void RegisterLocalNotification()
    {
        Print("notify register");
    }

    public void ClearAllLocalNotifications()
    {
        Print("notify clear");
    }

    public void AddCommonLocalNotifications(string nextDay, string thirdDay, string fourthDay)
    {
        Print("notify add " + nextDay + " | " + thirdDay + " | " + fourthDay);
    }

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    // Honours the vibration switch SettingUI stores.
    public void TapticImpact(MTApplication.TapticImpactType type)
    {
        if (PlayerPrefs.GetInt("is_vibrate_on", 1) == 1)
            Print("taptic " + type);
    }

    // "analytics NAME k=v k=v", in the dictionary's order.
    public void UnityAnalyticsCustom(string name, Dictionary<string, object> data)
    {
        StringBuilder line = new StringBuilder("analytics ").Append(name);
        if (data != null)
        {
            foreach (KeyValuePair<string, object> pair in data)
                line.Append(' ').Append(pair.Key).Append('=').Append(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
        }
        Print(line.ToString());
    }

    public bool IsIncentivizedAdAvailable()
    {
        return rewardedAdReady;
    }

    // The stand-in's ad is watched to the end when one is ready; the callback runs at once.
    public void ShowIncentivizedAd(Action<bool> finished)
    {
        bool ready = rewardedAdReady;
        Print(ready ? "ad rewarded finished" : "ad rewarded unavailable");
        if (finished != null)
            finished(ready);
    }

    public void ShowInterstitialAd()
    {
        Print("ad interstitial");
    }

    public void ShowStaticInterstitialAd()
    {
        Print("ad static");
    }

    public void ShowBanner(bool show)
    {
        Print(show ? "ad banner true" : "ad banner false");
    }

    // The first call (from Awake) starts the launch fetch. GameManager calls this again from its own
    // RemoteSettings.Updated handler and refetches after 1 s itself, so later calls must not fetch
    // again (that would loop).
    public void InitRemoteSetting()
    {
        if (sRemoteFetchStarted)
            return;
        sRemoteFetchStarted = true;
        RemoteSettings.ForceUpdate();
    }

    public void RateInGame()
    {
        Print("rate in game");
    }

    public void RateByUrl()
    {
        Print("rate url");
    }

    public void Share(string text, Texture2D image)
    {
        Print("share " + text + " image=" + (image != null ? image.width + "x" + image.height : "none"));
    }
}
