// Stand-in for UnityEngine.PlayerPrefs (Unity engine): kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;
        static string s_Path;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // (Re)reads the file whenever the data folder changes (tests use a fresh folder).
        static Store Data
        {
            get
            {
                if (s_Store != null && s_Path == FilePath) return s_Store;
                s_Path = FilePath;
                s_Store = File.Exists(s_Path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(s_Path)) ?? new Store() : new Store();
                return s_Store;
            }
        }

        public static void Save()
        {
            Store data = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
            File.WriteAllText(s_Path, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }

        static void Set<T>(Dictionary<string, T> dict, string key, T value)
        {
            DeleteKey(key, false);
            dict[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static void DeleteKey(string key) => DeleteKey(key, true);

        static void DeleteKey(string key, bool save)
        {
            bool removed = Data.ints.Remove(key) | Data.strings.Remove(key);
            if (removed && save) Save();
        }
    }
}
