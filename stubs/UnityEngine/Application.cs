// Stand-in for the Unity engine's Application, Screen and Debug: a 1080x1920 Android phone, logging to stdout.
using System;

namespace UnityEngine {
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2 }
    public static class SleepTimeout { public const int NeverSleep = -1; }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static string bundleIdentifier => "com.company.product";
        /// <summary>Settable by the host (command "net on|off"); online unless told otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only sets Engine.QuitRequested for the host; Unity's Application.Quit shuts the player
        /// down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// Prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application: open " + url);
    }

    public static class Screen {
        public static int width => 1080;
        public static int height => 1920;
        public static ScreenOrientation orientation => ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("WARNING: " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("ERROR: " + (message ?? "Null"));
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
