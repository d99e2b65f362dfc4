// Stand-in for UnityEngine.Resources (Unity engine): loads <ResourcesRoot>/<path>.<ext> by the asked type; missing file -> null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_All = { ".prefab", ".txt", ".asset", ".mat", ".png", ".wav" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type)) return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            foreach (string ext in ExtensionsFor(type))
            {
                string file = Path.Combine(EngineHost.ResourcesRoot, path + ext);
                if (!File.Exists(file)) continue;
                Type kind = ext == ".prefab" ? typeof(GameObject) : ext == ".txt" ? typeof(TextAsset) : ext == ".asset" ? typeof(ScriptableObject)
                    : ext == ".mat" ? typeof(Material) : ext == ".wav" ? typeof(AudioClip)
                    : typeof(Texture).IsAssignableFrom(type) ? typeof(Texture2D) : typeof(Sprite);
                if (kind.IsAssignableFrom(type)) kind = type;
                string key = file + "|" + kind.FullName;
                if (s_Cache.TryGetValue(key, out Object cached) && cached) return cached;
                Object obj = PrefabLoader.LoadAsset(File.ReadAllText(file), kind, Path.GetFileNameWithoutExtension(file));
                if (obj != null) s_Cache[key] = obj;
                return obj;
            }
            return null;
        }

        /// <summary>
        /// Only six extensions are mapped here, so a type matched by none of these checks gets no
        /// extensions and loads as null in this stub, and a file in another format is never found,
        /// while Unity loads any imported asset under a Resources folder.
        /// </summary>
        static string[] ExtensionsFor(Type t)
        {
            if (t == typeof(Object)) return s_All;
            if (t == typeof(GameObject)) return new[] { ".prefab" };
            if (t == typeof(TextAsset)) return new[] { ".txt" };
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return new[] { ".asset" };
            if (typeof(Material).IsAssignableFrom(t)) return new[] { ".mat" };
            if (typeof(AudioClip).IsAssignableFrom(t)) return new[] { ".wav" };
            if (typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t)) return new[] { ".png" };
            return Array.Empty<string>();
        }

        // Drops the asset from the cache; the next Load reads the file again.
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in new List<KeyValuePair<string, Object>>(s_Cache))
                if (ReferenceEquals(kv.Value, assetToUnload)) s_Cache.Remove(kv.Key);
        }
    }
}
