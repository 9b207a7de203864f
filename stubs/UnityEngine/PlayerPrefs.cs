// Stand-in for the Unity engine's PlayerPrefs: string values in $UNITY_PREFS_DIR/PlayerPrefs.json (default ./prefs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, string> data;

        static string FilePath {
            get {
                var dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
                return Path.Combine(string.IsNullOrEmpty(dir) ? "prefs" : dir, "PlayerPrefs.json");
            }
        }
        static Dictionary<string, string> Data {
            get {
                if (data != null) return data;
                try { data = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : null; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return data ??= new Dictionary<string, string>();
            }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Data[key] = value;
        public static void DeleteAll() => Data.Clear();
        /// <summary>
        /// Changes reach the file only through this call. Unity also writes PlayerPrefs to disk
        /// when the application quits.
        /// </summary>
        public static void Save() {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(Data));
        }
        internal static void Reload() => data = null;
    }
}
