// Stands in for the Facebook SDK (Facebook.Unity): a local user who logs in at once; prints what it is asked.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
    public delegate void FacebookDelegate<T>(T result);
    public enum HttpMethod { GET }

    public class AccessToken {
        public string UserId { get; internal set; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }
    public interface ILoginResult { AccessToken AccessToken { get; } string Error { get; } }
    public interface IAppRequestResult { string Error { get; } }
    /// <summary>Picture: the stand-in has no image data, so a picture query gives a blank Sprite.</summary>
    public interface IGraphResult { IDictionary<string, object> ResultDictionary { get; } Sprite Picture { get; } string Error { get; } }

    public static class FB {
        class Result : ILoginResult, IAppRequestResult, IGraphResult {
            public AccessToken AccessToken { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
            public Sprite Picture { get; set; }
            public string Error { get; set; }
        }

        /// <summary>Who the stand-in user is and whom they know: given at start in FB_USER_ID and FB_FRIEND_IDS (comma-separated
        /// ids); tests may set these before Login.</summary>
        public static string StandInUserId = System.Environment.GetEnvironmentVariable("FB_USER_ID") ?? "100001";
        public static List<string> StandInFriendIds = new List<string>((System.Environment.GetEnvironmentVariable("FB_FRIEND_IDS") ?? "").Split(',', System.StringSplitOptions.RemoveEmptyEntries));

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            Debug.Log("FB: LogInWithReadPermissions " + string.Join(",", permissions) + " as " + StandInUserId);
            AccessToken.CurrentAccessToken = new AccessToken { UserId = StandInUserId };
            callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void LogOut() {
            Debug.Log("FB: LogOut");
            AccessToken.CurrentAccessToken = null;
        }

        public static void AppRequest(string message, string title, FacebookDelegate<IAppRequestResult> callback) {
            Debug.Log("FB: AppRequest \"" + title + "\": " + message);
            callback?.Invoke(new Result { Error = IsLoggedIn ? null : "not logged in" });
        }

        /// <summary>Answers "/me/friends" (data: list of {id}) and "/me/picture..." (Picture).</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
            Debug.Log("FB: API " + method + " " + query);
            Result r = new Result { Error = IsLoggedIn ? null : "not logged in" };
            if (IsLoggedIn && query.StartsWith("/me/friends")) {
                List<object> friends = new List<object>();
                foreach (string id in StandInFriendIds) friends.Add(new Dictionary<string, object> { ["id"] = id });
                r.ResultDictionary = new Dictionary<string, object> { ["data"] = friends };
            } else if (IsLoggedIn && query.StartsWith("/me/picture")) r.Picture = new Sprite();
            callback?.Invoke(r);
        }
    }
}
