// Stand-in for UnityEngine audio (Unity engine): clips and sources keep their settings; nothing is heard.
namespace UnityEngine;

public partial class AudioClip : Object
{
    public float length { get; internal set; }
}

public partial class AudioSource : Behaviour
{
    bool m_Playing;
    float m_StartTime;

    public AudioClip clip { get; set; }
    public bool loop { get; set; }
    public bool mute { get; set; }
    public float volume { get; set; } = 1f;

    // Playing until Stop, or until a non-looping clip's length has passed (simulated real time).
    public bool isPlaying
    {
        get { return m_Playing && clip != null && (loop || Time.realtimeSinceStartup - m_StartTime < clip.length); }
    }

    public void Play()
    {
        m_Playing = true;
        m_StartTime = Time.realtimeSinceStartup;
    }

    public void Stop() { m_Playing = false; }

    // A one-shot does not change clip or isPlaying.
    public void PlayOneShot(AudioClip clip) { }
}
