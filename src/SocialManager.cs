using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Achievement index i is reported for quest i, so the quests list and the achievements array must
/// be in the same order.
/// </summary>
public class SocialManager : Singleton<SocialManager> {

    private static readonly string leaderboardID = "LEADERBOARD_ID";

    //I. D.'s for GOOGLE PLAY Achievements
    private static readonly string[] achievements = new string[]{
        "ACHIEVEMENT_ID_01", //Defuse Schooling
        "ACHIEVEMENT_ID_02", //7 BOMB SPREE!
        "ACHIEVEMENT_ID_03", //It's Getting Hot!
        "ACHIEVEMENT_ID_04", //Four-Play!
        "ACHIEVEMENT_ID_05", //TRIPLE THREAT!
        "ACHIEVEMENT_ID_06", //Perfect Score
        "ACHIEVEMENT_ID_07", //Name Robot
        "ACHIEVEMENT_ID_08", //Robotics Club
        "ACHIEVEMENT_ID_09", //Zeke
        "ACHIEVEMENT_ID_10", //RIP Little Buddy
        "ACHIEVEMENT_ID_11", //Back on my feet
        "ACHIEVEMENT_ID_12", //No More Death!
        "ACHIEVEMENT_ID_13", //Speed? What's that?
        "ACHIEVEMENT_ID_14", //Fled the Scene
        "ACHIEVEMENT_ID_15", //Last Minute
        "ACHIEVEMENT_ID_16", //Pros and Cons
        "ACHIEVEMENT_ID_17", //Code Breaker!
        "ACHIEVEMENT_ID_18", //SPECIAL DELIVERY!
        "ACHIEVEMENT_ID_19", //I can afford THIS?
        "ACHIEVEMENT_ID_20", //Home Sweet Home
        "ACHIEVEMENT_ID_21", //Bomb Boom
        "ACHIEVEMENT_ID_22" //Madman
    };

    //P. L. A. T. F. O. R. M. S.
    //##############################
    private static System.Action<bool> authCallback;

    public bool isSignedIn = false;

    //A. U. T. H. E. N. T. I. C. A. T. I. O. N.
    //#####################################
    void Start() {
        //Initialize Google Play Service
         PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
         // The Play Games platform must be initialized and activated before SignIn, so that
         // Social.localUser goes through Play Games.
         PlayGamesPlatform.InitializeInstance(config);
         PlayGamesPlatform.DebugLogEnabled = false;
         PlayGamesPlatform.Activate();

        // Sign-In Users
        SignIn();
    }

    public void SignIn() {
        // The callback runs on both success and failure. UiManager may not exist yet, so the
        // profile screen is only refreshed when it does.
        Social.localUser.Authenticate((bool success) => {
            Debug.Log("Authenticate-succes:" + success.ToString());

            this.isSignedIn = success;
            if (UiManager.Instance != null) {
                UiManager.Instance.screenProfile.SetGoogleVisual();
                UiManager.Instance.screenProfile.SetAchLeaderboardsVisual();
            }

            // handle success or failure
            CheckCompletedAchievements();
        });
    }

    public void SignOut() {
        PlayGamesPlatform.Instance.SignOut();
        isSignedIn = false;

        if(UiManager.Instance!=null)
            UiManager.Instance.screenProfile.SetGoogleVisual();
    }

    //B. U. T. T. O. N. S.
    //################################
    public void ShowLeaderboard() {
        // When signed out, the button only starts a sign-in, and the player has to press it again
        // after signing in.
        if (!isSignedIn) {
            SignIn();
            return;
        }
        PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
    }

    public void ShowAchievements() {
        Debug.Log("ShowAchievements");
        if (!isSignedIn) {
            SignIn();
            Debug.Log("ShowAchievements-SingIn");
            return;
        }
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    #region Check Complete Achievements

    /// <summary>
    /// Reports every finished quest at 100% each time the player signs in. Reporting an achievement
    /// that is already unlocked again is harmless.
    /// </summary>
    public void CheckCompletedAchievements() {
        for (int i=0;i<QuestManager.Instance.quests.Count;i++) {
            if (QuestManager.Instance.quests[i].IsDone) {
                ReportAchievementProgress(i, 100);
            }
        }
    }
    #endregion

    #region Report Achievement/Score Progress

    /// <summary>
    /// achID is used to index both achievements and QuestManager.quests, so it must be within both.
    /// Progress is a percentage.
    /// </summary>
    public void ReportAchievementProgress(int achID, double progress) {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        
        PlayGamesPlatform.Instance.ReportProgress(
            achievements[achID],
            progress,
            (bool result) => {
                Debug.Log(result ? "Reported achievement " + QuestManager.Instance.quests[achID].QuestAttributes.title + " with " + progress : "Failed to report achievement");
            });
    }

    public void ReportScoreProgress(long score) {
        PlayGamesPlatform.Instance.ReportScore(
            score,
            leaderboardID,
            (bool result) => {
                Debug.Log(result ? "Reported score" : "Failed to report score");
            });
    }

    #endregion
}
