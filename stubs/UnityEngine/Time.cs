// Stand-in for the Unity engine's Time: a simulated clock advanced by Engine.Step.
namespace UnityEngine {
    public static class Time {
        internal static double t, rt;
        public static float deltaTime { get; private set; } = 1f / 30f;
        public static float unscaledDeltaTime { get; private set; } = 1f / 30f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)t;
        /// <summary>
        /// Simulated clock, not wall time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)rt;
        public static int frameCount { get; private set; }

        internal static void BeginFrame() { frameCount++; unscaledDeltaTime = Engine.FrameStep; deltaTime = Engine.FrameStep * timeScale; }
        internal static void EndFrame() { t += deltaTime; rt += unscaledDeltaTime; }
        internal static void Reset() { t = rt = 0; timeScale = 1; BeginFrame(); frameCount = 0; }
    }
}
