// Stands in for the Fyber ads SDK (rewarded video): answers at once and prints what it was asked; a video is
// available only while the phone is online.
using System;
using UnityEngine;

namespace Fyber {
    public static class RewardedVideo {
        static bool requested;

        /// <summary>True once a video was requested and until it is shown, while the phone is online.</summary>
        public static bool IsAvailable {
            get { return requested && Application.internetReachability != NetworkReachability.NotReachable; }
            set { requested = value; }
        }

        public static void Request() {
            Debug.Log("Fyber: request rewarded video");
            requested = true;
        }

        /// <summary>Plays the requested video; answers completed (true) at once, false if none was ready.</summary>
        public static void Show(Action<bool> onFinished) {
            Debug.Log("Fyber: show rewarded video");
            bool completed = IsAvailable;
            requested = false;
            onFinished(completed);
        }
    }
}
