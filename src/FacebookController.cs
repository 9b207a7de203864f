using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook login and logout, the player's picture and friend ids (for the friends leaderboard),
/// and friend invites. Refreshes the profile screen itself, since its buttons do not.
/// </summary>
public class FacebookController : Singleton<FacebookController> {

    public Sprite mePicture;

    [HideInInspector]
    public List<string> friendIds = new List<string>();

    public void Login() {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, (ILoginResult result) => {
            if (!FB.IsLoggedIn) {
                Debug.Log("Facebook login failed: " + result.Error);
                return;
            }
            Singleton<GameSettings>.Instance.data.playerFBID = result.AccessToken.UserId;

            FB.API("/me/picture?type=square", HttpMethod.GET, (IGraphResult picture) => {
                mePicture = picture.Picture;
            });
            // Friend ids reach the server with the next leaderboard request, started here.
            FB.API("/me/friends", HttpMethod.GET, (IGraphResult friends) => {
                friendIds.Clear();
                if (friends.Error == null) {
                    foreach (Dictionary<string, object> friend in (List<object>)friends.ResultDictionary["data"]) {
                        friendIds.Add((string)friend["id"]);
                    }
                }
                StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestLeaderboard());
            });
            RefreshProfile();
        });
    }

    public void LogOut() {
        FB.LogOut();
        mePicture = null;
        friendIds.Clear();
        Singleton<GameSettings>.Instance.data.playerFBID = string.Empty;
        Singleton<LeaderboardData>.Instance.leaderboardFriend.Clear();
        RefreshProfile();
    }

    public void Invite() {
        FB.AppRequest("Come and play with me!", "Invite friends", (IAppRequestResult result) => {
            Debug.Log("Facebook invite: " + (result.Error ?? "sent"));
        });
    }

    /// <summary>
    /// UiManager may not exist yet (Loader scene).
    /// </summary>
    private void RefreshProfile() {
        if (UiManager.Instance != null) {
            UiManager.Instance.screenProfile.SetFacebookVisual();
            UiManager.Instance.screenProfile.SetFriendsVisual();
        }
    }
}
