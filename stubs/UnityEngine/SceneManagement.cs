// Stand-in for the Unity engine's SceneManager: scenes are builder callbacks registered by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        readonly string name;
        internal Scene(string name) { this.name = name; }
        public bool isLoaded => name != null && SceneManager.loaded.Contains(name);
    }

    public static class SceneManager {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, LoadSceneMode mode)> pending = new List<(string, LoadSceneMode)>();
        internal static readonly HashSet<string> loaded = new HashSet<string>();

        public static void Register(string name, Action build) => builders[name] = build;
        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(string name, LoadSceneMode mode) {
            if (builders.ContainsKey(name)) pending.Add((name, mode));
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
        }
        /// <summary>
        /// Any name gives a Scene here, whether or not that scene is registered or loaded. Unity
        /// returns an invalid Scene for a name that is not among the loaded scenes.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(name);

        internal static void ApplyPending() {
            var l = pending.ToArray();
            pending.Clear();
            foreach (var (name, mode) in l) {
                if (mode == LoadSceneMode.Single) { Engine.Unload(); loaded.Clear(); }
                Engine.Build(builders[name]);
                loaded.Add(name);
            }
        }
        internal static void Clear() { pending.Clear(); loaded.Clear(); }
    }
}
