using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The key-to-clip hooks GameApplication gives SampleSound2D: key (and extra parts) -> SoundTemplate
/// row -> the clip at its Resources path; null when the row or the clip is missing.
/// </summary>
public static class Sound2DKey2AudioProxy
{
    public static AudioClip OnKey2Audio(string key, object[] param)
    {
        List<object> keys = new List<object>();
        keys.Add(key);
        keys.AddRange(param);
        return Load(SoundTemplate.Tem(keys.ToArray()));
    }

    public static AudioClip OnKey2AudioNoParam(string key)
    {
        return Load(SoundTemplate.Tem(key));
    }

    private static AudioClip Load(SoundTemplate tem)
    {
        return tem != null ? Resources.Load<AudioClip>(tem.path) : null;
    }
}
