// Stand-in for UnityEngine audio (Unity engine): clips and sources keep their settings; nothing is heard.
namespace UnityEngine;

public partial class AudioClip : Object
{
}

public partial class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public bool loop { get; set; }

    public void Play() { }
    public void Stop() { }
    // A one-shot does not change clip.
    public void PlayOneShot(AudioClip clip) { }
}
