// Stands in for UnityEngine.Social, SocialPlatforms.ILocalUser and GameCenter.GameCenterPlatform: a user who signs in at once
// and stays signed in until the Play Games stand-in signs them out.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    public static class Social {
        public static ILocalUser localUser { get; } = new LocalUser();

        internal static void SignOut() => ((LocalUser)localUser).authenticated = false;

        class LocalUser : ILocalUser {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) {
                Debug.Log("Social: Authenticate");
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter {
    public static class GameCenterPlatform {
        public static void ShowDefaultAchievementCompletionBanner(bool value) => Debug.Log("GameCenter: ShowDefaultAchievementCompletionBanner " + value);
    }
}
