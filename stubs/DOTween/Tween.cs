// Replacement for DOTween (Demigiant): tween types, a real timeline (delay, loops, eases) on the engine's simulated clock.
using System;
using System.Collections.Generic;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, InOutSine, OutQuad, OutCirc, OutBack }

    public enum RotateMode { Fast, LocalAxisAdd }

    public abstract class Tween
    {
        public object id;
        public object target;
        internal float delay, duration, elapsed;
        internal int loops = 1, createdFrame;
        internal Ease easeType;
        internal bool isIndependentUpdate, started, killed;
        internal TweenCallback onComplete;
        int cycle;

        // Length of the whole timeline: delay, then every loop (infinite loops never end).
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        internal abstract void Startup();
        // Places the tween at `time` inside one loop, 0..duration.
        internal abstract void ApplyCycle(float time);
        // Goes back to the start of a loop (LoopType.Restart).
        internal abstract void Rewind();

        // Places the tween at position p of its timeline; true once p reaches the end.
        internal bool Goto(float p)
        {
            if (p < delay)
            {
                return false;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float q = p - delay;
            int n = loops < 0 ? int.MaxValue : loops;
            int c = duration > 0 ? (int)Math.Min(q / duration, n) : (loops < 0 ? 0 : n);
            bool end = c >= n;
            if (end)
            {
                c = n - 1;
            }
            while (cycle < c)
            {
                ApplyCycle(duration);
                Rewind();
                cycle++;
            }
            ApplyCycle(end ? duration : q - c * duration);
            return end;
        }

        // Back to the very start (used when a parent sequence restarts).
        internal void Reset()
        {
            if (started)
            {
                Rewind();
                cycle = 0;
            }
        }

        internal static bool IsLost(object target)
        {
            return target is UnityEngine.Object o && o == null;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> startup;
        Action<float> apply;

        // startup runs when the tween starts (after its delay): it reads the start values and returns the
        // function that applies an eased progress (0 = start, 1 = end).
        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            easeType = Ease.OutQuad;
        }

        internal override void Startup()
        {
            apply = startup();
        }

        internal override void ApplyCycle(float time)
        {
            if (!IsLost(target))
            {
                apply(duration > 0 ? DOTween.Evaluate(easeType, time / duration) : 1f);
            }
        }

        internal override void Rewind()
        {
            ApplyCycle(0);
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Add(Tween tween, TweenCallback callback, float length)
        {
            if (tween != null || callback != null)
            {
                items.Add(new Item { start = duration, tween = tween, callback = callback });
            }
            duration += length;
        }

        internal override void Startup()
        {
        }

        // Children run in order; each is placed at the sequence's (eased) position minus its start time.
        internal override void ApplyCycle(float time)
        {
            float pos = duration > 0 ? duration * DOTween.Evaluate(easeType, time / duration) : time;
            for (int i = 0; i < items.Count; i++)
            {
                Item it = items[i];
                if (it.done || pos < it.start)
                {
                    continue;
                }
                if (it.callback != null)
                {
                    it.done = true;
                    DOTween.Call(it.callback);
                }
                else if (it.tween.Goto(pos - it.start))
                {
                    it.done = true;
                    DOTween.Call(it.tween.onComplete);
                }
                if (killed)
                {
                    return;
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].done = false;
                items[i].tween?.Reset();
            }
        }
    }
}
