// Stand-in for UnityEngine.Animator (Unity engine): parameters, a current state name and clips (length + events) given in prefab data.
using System.Collections.Generic;

namespace UnityEngine
{
    // A clip as prefab data lists it: "clips": {"Shot": {"length": 1.0, "events": [{"time": 0.4, "function": "Shot"}]}}
    public partial class AnimationClip
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public partial class AnimationEvent
    {
        public float time;
        public string function;
    }

    public partial struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) => n == name || n == "Base Layer." + name;
    }

    public partial class Animator : Behaviour
    {
        public Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        // Optional transitions from prefab data: "boolStates": {"Die=false": "player@Reborn"} plays that state when SetBool changes Die to false
        public Dictionary<string, string> boolStates = new Dictionary<string, string>();

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state, pendingState;
        AnimationClip clip;
        float time;
        int nextEvent, generation;

        public void SetBool(string name, bool value)
        {
            bool changed = GetBool(name) != value;
            bools[name] = value;
            // As in Unity, the transition shows from the next animator step on
            if (changed && boolStates.TryGetValue(name + "=" + (value ? "true" : "false"), out string s)) pendingState = s;
        }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        // A trigger naming a clip starts it
        public void SetTrigger(string name)
        {
            if (clips != null && clips.ContainsKey(name)) Play(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
            pendingState = null;
            generation++;
            clip = null;
            if (clips != null) clips.TryGetValue(stateName, out clip);
            time = 0f;
            nextEvent = 0;
            clip?.events?.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = state };
        }

        // Advances the current clip: fires its events as their times pass, then leaves the state
        internal void Step(float dt)
        {
            if (pendingState != null)
            {
                Play(pendingState);
                return;
            }
            if (clip == null) return;
            int gen = generation;
            time += dt;
            while (clip.events != null && nextEvent < clip.events.Count && clip.events[nextEvent].time <= time)
            {
                AnimationEvent e = clip.events[nextEvent++];
                if (!string.IsNullOrEmpty(e.function)) gameObject.SendMessage(e.function);
                if (gen != generation || this == null) return; // an event started another state or destroyed us
            }
            if (time >= clip.length)
            {
                clip = null;
                state = null;
            }
        }
    }

    public static partial class EngineHost
    {
        static partial void StepAnimators(float dt)
        {
            foreach (Animator a in Object.FindObjectsOfType<Animator>())
                if (a != null && a.enabled) a.Step(dt);
        }
    }
}
