using System;
using UnityEngine;

/// <summary>
/// One-shot effects and one looping background track on a DontDestroyOnLoad object. A key becomes
/// a clip through OnKey2AudioNoParam, or OnKey2Audio with no extra parts when only that one is set;
/// no clip, no sound. The mute switches persist in PlayerPrefs.
/// </summary>
public static class SampleSound2D
{
    public static Func<string, object[], AudioClip> OnKey2Audio;
    public static Func<string, AudioClip> OnKey2AudioNoParam;

    private static AudioSource sEffectSource;
    private static AudioSource sMusicSource;

    // The last background asked for, so unmuting can start it again.
    private static string sMusicKey;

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
                PlayBackground(sMusicKey);
        }
    }

    public static void PlayEffect(string key)
    {
        if (IsSoundEffectMute)
            return;
        AudioClip clip = Key2Audio(key);
        if (clip == null)
            return;
        EnsureSources();
        sEffectSource.PlayOneShot(clip);
    }

    public static void PlayBackground(string key)
    {
        sMusicKey = key;
        if (IsBackgroundMute)
            return;
        AudioClip clip = Key2Audio(key);
        if (clip == null)
            return;
        EnsureSources();
        sMusicSource.clip = clip;
        sMusicSource.loop = true;
        sMusicSource.Play();
    }

    // The music source holds a clip only while the background plays.
    private static void StopBackground()
    {
        if (sMusicSource == null || sMusicSource.clip == null)
            return;
        sMusicSource.Stop();
        sMusicSource.clip = null;
    }

    private static AudioClip Key2Audio(string key)
    {
        if (OnKey2AudioNoParam != null)
            return OnKey2AudioNoParam(key);
        return OnKey2Audio != null ? OnKey2Audio(key, new object[0]) : null;
    }

    private static void EnsureSources()
    {
        if (sEffectSource != null)
            return;
        GameObject go = new GameObject("SampleSound2D");
        UnityEngine.Object.DontDestroyOnLoad(go);
        sEffectSource = go.AddComponent<AudioSource>();
        sMusicSource = go.AddComponent<AudioSource>();
    }
}
