// Stand-in for UnityEngine.Object (Unity engine): names, unique ids, Unity's null rule for destroyed objects, Destroy, Find.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        internal static int s_NextId;
        internal int instanceId = ++s_NextId;
        internal bool m_Destroyed;
        internal string m_Name;

        public string name
        {
            get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Unity's rule: a destroyed object compares equal to null and is false as a bool.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => EngineHost.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineHost.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        // Live components of type T on active objects, in creation order.
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in EngineHost.s_Objects)
            {
                if (go.m_Destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                // Only components are gathered, so FindObjectsOfType<GameObject> gives an empty
                // array here, unlike Unity, which returns the active GameObjects themselves.
                foreach (Component c in go.m_Components)
                    if (c is T t && !c.m_Destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
    }
}
