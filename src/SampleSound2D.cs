using System;
using UnityEngine;

/// <summary>
/// One-shot effects and one looping background track on a DontDestroyOnLoad object. A key (with
/// optional extra parts, joined as "key:part") becomes a clip through the hooks; no clip, no sound.
/// The mute switches persist in PlayerPrefs.
/// </summary>
public static class SampleSound2D
{
    public static Func<string, object[], AudioClip> OnKey2Audio;
    public static Func<string, AudioClip> OnKey2AudioNoParam;

    private static AudioSource sEffectSource;
    private static AudioSource sMusicSource;

    // The last background asked for, so unmuting can start it again.
    private static string sMusicKey;
    private static object[] sMusicParam;
    private static bool sMusicPlaying;

    public static bool IsSoundEffectMute
    {
        get { return PlayerPrefs.GetInt("IsSoundEffectMute", 0) == 1; }
        set { PlayerPrefs.SetInt("IsSoundEffectMute", value ? 1 : 0); }
    }

    public static bool IsBackgroundMute
    {
        get { return PlayerPrefs.GetInt("IsBackgroundMute", 0) == 1; }
        set
        {
            if (value == IsBackgroundMute)
                return;
            PlayerPrefs.SetInt("IsBackgroundMute", value ? 1 : 0);
            if (value)
                StopBackground();
            else if (sMusicKey != null)
                PlayBackground(sMusicKey, sMusicParam);
        }
    }

    public static void PlayEffect(string key, params object[] param)
    {
        if (IsSoundEffectMute)
            return;
        AudioClip clip = Key2Audio(key, param);
        if (clip == null)
            return;
        EnsureSources();
        sEffectSource.PlayOneShot(clip);
        Console.WriteLine("sound play " + FullKey(key, param));
    }

    public static void PlayBackground(string key, params object[] param)
    {
        sMusicKey = key;
        sMusicParam = param;
        if (IsBackgroundMute)
            return;
        AudioClip clip = Key2Audio(key, param);
        if (clip == null)
            return;
        EnsureSources();
        sMusicSource.clip = clip;
        sMusicSource.loop = true;
        sMusicSource.Play();
        sMusicPlaying = true;
        Console.WriteLine("music play " + FullKey(key, param));
    }

    public static void StopBackground()
    {
        if (!sMusicPlaying)
            return;
        sMusicSource.Stop();
        sMusicPlaying = false;
        Console.WriteLine("music stop");
    }

    private static AudioClip Key2Audio(string key, object[] param)
    {
        if (param != null && param.Length > 0)
            return OnKey2Audio != null ? OnKey2Audio(key, param) : null;
        return OnKey2AudioNoParam != null ? OnKey2AudioNoParam(key) : null;
    }

    private static string FullKey(string key, object[] param)
    {
        if (param == null || param.Length == 0)
            return key;
        return key + ":" + string.Join(":", param);
    }

    private static void EnsureSources()
    {
        if (sEffectSource != null && sMusicSource != null)
            return;
        GameObject go = new GameObject("SampleSound2D");
        UnityEngine.Object.DontDestroyOnLoad(go);
        sEffectSource = go.AddComponent<AudioSource>();
        sMusicSource = go.AddComponent<AudioSource>();
    }
}
