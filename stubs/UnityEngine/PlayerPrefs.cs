// Part of the plain stand-in for the Unity engine: PlayerPrefs, kept in <UNITY_PREFS_DIR>/prefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Holds only ints and strings, while Unity's PlayerPrefs also stores floats through
        /// GetFloat and SetFloat.
        /// </summary>
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };
        static Store _store;
        static bool _dirty;

        static PlayerPrefs() {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (_dirty) { Save(); } };
        }

        static string FilePath {
            get {
                string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
                if (string.IsNullOrEmpty(dir)) {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
                }
                return Path.Combine(dir, "prefs.json");
            }
        }

        static Store S {
            get {
                if (_store == null) {
                    string path = FilePath;
                    _store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), _options) : new Store();
                }
                return _store;
            }
        }

        static void Set<T>(Dictionary<string, T> in_dict, string in_key, T in_value) {
            DeleteKey(in_key);
            in_dict[in_key] = in_value;
            _dirty = true;
        }

        public static int GetInt(string in_key, int in_default = 0) { return S.ints.TryGetValue(in_key, out int v) ? v : in_default; }
        public static string GetString(string in_key, string in_default = "") { return S.strings.TryGetValue(in_key, out string v) ? v : in_default; }
        public static void SetInt(string in_key, int in_value) { Set(S.ints, in_key, in_value); }
        public static void SetString(string in_key, string in_value) { Set(S.strings, in_key, in_value); }

        public static bool HasKey(string in_key) {
            return S.ints.ContainsKey(in_key) || S.strings.ContainsKey(in_key);
        }

        /// <summary>
        /// Private here, unlike Unity, where PlayerPrefs.DeleteKey is public.
        /// </summary>
        static void DeleteKey(string in_key) {
            _dirty |= S.ints.Remove(in_key) | S.strings.Remove(in_key);
        }

        public static void DeleteAll() {
            _store = new Store();
            _dirty = true;
        }

        public static void Save() {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(S, _options));
            _dirty = false;
        }
    }
}
