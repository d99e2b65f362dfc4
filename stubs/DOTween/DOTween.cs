// Replacement for DOTween (Demigiant): the DOTween entry points, the hidden updater and the settings extensions.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                float s = getter();
                return e => setter(s + (endValue - s) * e);
            }));
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, () =>
            {
                float s = getter().a;
                return e =>
                {
                    Color c = getter();
                    c.a = s + (endValue - s) * e;
                    setter(c);
                };
            }));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        // Kills the running tweens whose id or target equals targetOrId (the game never asks to complete them).
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            // `complete` is ignored here, so matching tweens are only removed; in DOTween, true
            // first completes each match before killing it.
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && ((t.id != null && targetOrId.Equals(t.id)) || (t.target != null && targetOrId.Equals(t.target))))
                {
                    count++;
                    Kill(t);
                }
            }
            return count;
        }

        static void Kill(Tween t)
        {
            tweens.Remove(t);
            t.killed = true;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (updater == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            t.createdFrame = EngineHost.frameCount;
            tweens.Add(t);
            return t;
        }

        // A tween appended to a sequence is driven by the sequence only.
        internal static void Detach(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // One frame: every tween created before this frame advances by its clock; finished ones fire OnComplete.
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            int frame = EngineHost.frameCount;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.createdFrame == frame)
                {
                    continue;
                }
                if (Tween.IsLost(t.target))
                {
                    Kill(t);
                    continue;
                }
                bool end;
                try
                {
                    t.elapsed += t.isIndependentUpdate ? unscaledDeltaTime : deltaTime;
                    end = t.Goto(t.elapsed);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a tween whose getter/setter fails is killed.
                    Debug.LogException(e);
                    Kill(t);
                    continue;
                }
                if (end && !t.killed)
                {
                    Kill(t);
                    Call(t.onComplete);
                }
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.OutCirc: t -= 1f; return (float)Math.Sqrt(1f - t * t);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return t * (2f - t); // OutQuad, DOTween's default ease
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        // true = driven by unscaled time (ignores Time.timeScale).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        // -1 = forever; each loop restarts from the start.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Detach(t);
            s.Add(t, null, t.FullDuration);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Add(null, null, interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(null, callback, 0);
            return s;
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden object that advances every tween once per frame on the engine's clock.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
