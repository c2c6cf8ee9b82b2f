// Stand-in for UnityEngine.PlayerPrefs: key/value settings kept in PlayerPrefs.json in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static readonly object gate = new object();
        internal static string file;

        internal static void Load(string path)
        {
            lock (gate)
            {
                file = path;
                store = new Store();
                if (path != null && File.Exists(path))
                {
                    try { store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store(); }
                    catch (Exception e) { Console.Out.WriteLine("PlayerPrefs file unreadable: " + e.Message); }
                }
            }
        }

        static void Remove(string key) { store.ints.Remove(key); store.floats.Remove(key); store.strings.Remove(key); }

        public static void SetInt(string key, int value) { lock (gate) { Remove(key); store.ints[key] = value; } }
        public static void SetFloat(string key, float value) { lock (gate) { Remove(key); store.floats[key] = value; } }
        public static void SetString(string key, string value) { lock (gate) { Remove(key); store.strings[key] = value ?? ""; } }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) { lock (gate) return store.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { lock (gate) return store.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) { lock (gate) return store.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        /// <summary>
        /// Save writes the whole store as indented JSON to the file given to Load, and returns
        /// without writing anything if Load was never called; Unity writes instead to the
        /// platform's own preference storage.
        /// </summary>
        public static void Save()
        {
            lock (gate)
            {
                if (file == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, JsonConvert.SerializeObject(store, Formatting.Indented));
            }
        }
    }
}
