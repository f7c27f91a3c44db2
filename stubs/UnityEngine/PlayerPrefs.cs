// Stand-in for UnityEngine (Unity engine): PlayerPrefs, kept in PlayerPrefs.json under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public SortedDictionary<string, int> ints = new SortedDictionary<string, int>();
            public SortedDictionary<string, float> floats = new SortedDictionary<string, float>();
            public SortedDictionary<string, string> strings = new SortedDictionary<string, string>();
        }

        static Store store;
        static string storeFile;

        static string FilePath { get { return Path.Combine(StandIn.PersistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                string file = FilePath;
                if (store == null || storeFile != file)
                {
                    storeFile = file;
                    store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(storeFile));
            string tmp = storeFile + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(store, Formatting.Indented));
            File.Move(tmp, storeFile, true);
        }

        static void Set<T>(SortedDictionary<string, T> table, string key, T value)
        {
            Remove(Data, key);
            table[key] = value;
            // Each setter rewrites the whole JSON file at once, while Unity keeps changes in
            // memory until Save or application quit.
            Write();
        }

        static void Remove(Store s, string key)
        {
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.strings, key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            Store s = Data;
            return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Store s = Data;
            Remove(s, key);
            Write();
        }

        public static void Save()
        {
            _ = Data;
            Write();
        }

        internal static void ResetCache()
        {
            store = null;
            storeFile = null;
        }
    }
}
