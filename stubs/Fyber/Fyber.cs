// Stands in for the Fyber ads SDK (rewarded video): answers at once and prints what it was asked.
using System;
using UnityEngine;

namespace Fyber {
    public static class RewardedVideo {
        /// <summary>True once a video was requested and until it is shown.</summary>
        public static bool IsAvailable;

        public static void Request() {
            Debug.Log("Fyber: request rewarded video");
            IsAvailable = true;
        }

        /// <summary>Plays the requested video; answers completed (true) at once, false if none was ready.</summary>
        public static void Show(Action<bool> onFinished) {
            Debug.Log("Fyber: show rewarded video");
            bool completed = IsAvailable;
            IsAvailable = false;
            onFinished(completed);
        }
    }
}
