// Stands in for UnityEngine.Social, SocialPlatforms.ILocalUser and GameCenter.GameCenterPlatform: a user who signs in at once.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
    public static class Social {
        public static ILocalUser localUser { get; } = new LocalUser();

        class LocalUser : ILocalUser {
            public bool authenticated { get; private set; }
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
