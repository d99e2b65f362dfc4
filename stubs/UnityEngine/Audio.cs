// Stand-in for UnityEngine audio (Unity engine): clips and sources keep their settings; nothing is
// heard. A source prints what it plays: "sound play"/"music play" with the clip's name, "music stop".
using System;

namespace UnityEngine;

public partial class AudioClip : Object
{
}

public partial class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public bool loop { get; set; }

    public void Play() { Console.WriteLine("music play " + clip.name); }
    public void Stop() { Console.WriteLine("music stop"); }
    // A one-shot does not change clip.
    public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound play " + clip.name); }
}
