// Stand-in for Unity's player loop (Unity engine): simulated frames and Time, lifecycle messages, Invoke timers,
// coroutines (YieldInstruction, WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame, Coroutine), deferred destroy, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int frameCount => s_Frame;
        public static bool hasQuit { get; private set; }

        /// <summary>
        /// Every frame advances the clock by exactly 1/60 s however long it really takes; Unity
        /// measures each frame against the real clock.
        /// </summary>
        const double kFrame = 1.0 / 60.0;
        internal static int s_Frame;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> s_Invokes = new List<InvokeTimer>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static string s_ActiveScene = "", s_PendingScene;
        internal static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static int s_BuildDepth;
        static List<GameObject> s_Pending = new List<GameObject>();

        sealed class InvokeTimer { public MonoBehaviour owner; public string method; public double at; public float repeat; public bool dead; }

        static partial void SimulatePhysics(float step);
        static partial void StepAnimators(float dt);
        static partial void RenderImages();

        public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;
        internal static bool HasScene(string name) => s_Scenes.ContainsKey(name);
        public static void PressKey(KeyCode key) => s_PendingKeys.Add(key);

        // One frame of 1/60 s: pending Starts, fixed steps, Update, timers, coroutines, animators,
        // end of frame, deferred destroys, a pending scene load.
        public static void Step()
        {
            if (hasQuit) return;
            s_Frame++;
            s_KeysUp = s_KeysDown;
            s_KeysDown = s_PendingKeys;
            s_PendingKeys = new HashSet<KeyCode>();
            Time.s_Delta = (float)(kFrame * Time.timeScale);
            Time.s_Time += kFrame * Time.timeScale;
            Time.s_Unscaled += kFrame;

            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (!mb.m_Started && mb.m_Live && !mb.m_Destroyed) { mb.m_Started = true; Send(mb, "Start"); }
            }
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                SendAll("FixedUpdate");
                SimulatePhysics(Time.fixedDeltaTime);
                RunCoroutines(1);
                Time.s_InFixed = false;
            }
            // No LateUpdate is sent between Update and rendering, unlike Unity, which calls
            // LateUpdate on every active, enabled behaviour after all Updates.
            SendAll("Update");
            RunInvokes();
            RunCoroutines(0);
            StepAnimators(Time.s_Delta);
            RenderImages();
            RunCoroutines(2);
            ProcessDestroys();
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadSceneNow(scene);
            }
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(t => t.dead);
        }

        static void SendAll(string message)
        {
            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour mb = s_Behaviours[i];
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed) Send(mb, message);
            }
        }

        // OnApplicationQuit to every MonoBehaviour, Application.quitting, then every object is destroyed and the loop stops.
        public static void Quit()
        {
            if (hasQuit) return;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed) Send(mb, "OnApplicationQuit");
            Application.RaiseQuitting();
            foreach (GameObject go in s_Objects.ToArray())
                if (go.m_Transform.m_Parent == null) DestroyNow(go);
            hasQuit = true;
        }

        public static void SetPaused(bool paused)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Send(mb, "OnApplicationFocus", !paused);
        }

        // ---- messages by name (any visibility, inherited), cached per type ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (s_Methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) { found = m; break; }
                    if (n <= 1 && found == null) found = m;
                }
            return s_Methods[(type, name, withArg)] = found;
        }

        internal static bool Send(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value != null);
            if (m == null) return false;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
            return true;
        }

        // ---- lifecycle: Awake / OnEnable / OnDisable follow activation; deferred while a tree is being built ----
        internal static void BeginBuild() => s_BuildDepth++;

        internal static void EndBuild()
        {
            if (--s_BuildDepth > 0) return;
            while (s_Pending.Count > 0)
            {
                List<GameObject> list = s_Pending;
                s_Pending = new List<GameObject>();
                foreach (GameObject go in list) Refresh(go);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (go.m_Destroyed || go.m_Inert) return;
            if (s_BuildDepth > 0) { if (!s_Pending.Contains(go)) s_Pending.Add(go); return; }
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) RefreshOne(mb);
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) Refresh(t.m_GameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (mb.m_GameObject.m_Inert) return;
            if (s_BuildDepth > 0) Refresh(mb.m_GameObject);
            else RefreshOne(mb);
        }

        static void RefreshOne(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || go.m_Destroyed) return;
            if (!mb.m_Awoken && go.activeInHierarchy) { mb.m_Awoken = true; Send(mb, "Awake"); }
            bool want = mb.m_Enabled && go.activeInHierarchy && !mb.m_Destroyed && mb.m_Awoken;
            if (want && !mb.m_Live) { mb.m_Live = true; Send(mb, "OnEnable"); }
            else if (!want && mb.m_Live) { mb.m_Live = false; Send(mb, "OnDisable"); }
            if (mb.m_HasCoroutines && !go.activeInHierarchy) StopCoroutines(mb);
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = s_Destroys.FindAll(d => d.Value <= Time.s_Time + 1e-6);
                if (due.Count == 0) return;
                s_Destroys.RemoveAll(d => d.Value <= Time.s_Time + 1e-6);
                foreach (var d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_Destroyed) return;
            if (o is GameObject go)
            {
                DestroyTree(go);
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is dropped here without a message; Unity refuses it and
                // logs an error.
                if (c is Transform) return;
                KillComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) KillComponent(c);
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) DestroyTree(t.m_GameObject);
            go.m_Destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_Live) { mb.m_Live = false; Send(mb, "OnDisable"); }
                if (mb.m_Awoken) Send(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.m_Destroyed = true;
        }

        // ---- scenes ----
        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
            ProcessDestroys();
            s_ActiveScene = name;
            BeginBuild();
            try { s_Scenes[name](); }
            finally { EndBuild(); }
        }

        // ---- Invoke timers (scaled time) ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat) =>
            s_Invokes.Add(new InvokeTimer { owner = mb, method = method, at = Time.s_Time + time, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (InvokeTimer t in s_Invokes)
                if (t.owner == mb && (method == null || t.method == method)) t.dead = true;
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer t in s_Invokes.ToArray())
            {
                while (!t.dead && t.at <= Time.s_Time + 1e-6)
                {
                    if (t.owner.m_Destroyed) { t.dead = true; break; }
                    if (t.repeat > 0f) t.at += t.repeat;
                    else t.dead = true;
                    Send(t.owner, t.method);
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            owner.m_HasCoroutines = true;
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == mb) c.m_Done = true;
            mb.m_HasCoroutines = false;
        }

        static void Advance(Coroutine c)
        {
            c.m_Frame = s_Frame;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || c.m_Done)
            {
                c.m_Done = true;
                foreach (Coroutine p in s_Coroutines.ToArray()) if (!p.m_Done && p.m_Wait == c) Advance(p);
                return;
            }
            object w = c.m_Routine.Current;
            if (w is IEnumerator nested) w = StartCoroutine(c.m_Owner, nested);
            c.m_Wait = w;
            if (w is WaitForSeconds ws) c.m_ResumeAt = Time.s_Time + ws.m_Seconds;
        }

        // phase 0: null / WaitForSeconds / nested Coroutine; 1: WaitForFixedUpdate; 2: WaitForEndOfFrame
        static void RunCoroutines(int phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                object w = c.m_Wait;
                bool resume;
                if (phase == 1) resume = w is WaitForFixedUpdate;
                else if (phase == 2) resume = w is WaitForEndOfFrame;
                else if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) resume = false;
                else if (w is Coroutine sub) resume = sub.m_Done;
                else resume = c.m_Frame < s_Frame && (!(w is WaitForSeconds) || Time.s_Time + 1e-6 >= c.m_ResumeAt);
                if (resume) Advance(c);
            }
        }
    }

    public partial class YieldInstruction { }
    public sealed partial class WaitForFixedUpdate : YieldInstruction { }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal object m_Wait;
        internal double m_ResumeAt;
        internal int m_Frame;
        internal bool m_Done;
    }

    // Simulated clock: frames of 1/60 s, fixed steps of 0.02 s; never the wall clock.
    public static partial class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime;
        internal static float s_Delta;
        internal static bool s_InFixed;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        /// <summary>
        /// Unscaled delta and time since startup follow the simulated 1/60 s frames here, not the
        /// real clock as in Unity.
        /// </summary>
        public static float unscaledDeltaTime => (float)(1.0 / 60.0);
        public static float realtimeSinceStartup => (float)s_Unscaled;
    }
}
