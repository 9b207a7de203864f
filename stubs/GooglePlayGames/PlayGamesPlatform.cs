// Stands in for Google Play Games (GooglePlayGames + .BasicApi): sign-in goes through Social.localUser; while signed in reports are
// kept and answered true, while signed out they are answered false.
using System;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi {
    public struct PlayGamesClientConfiguration {
        public class Builder { public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration(); }
    }
}

namespace GooglePlayGames {
    public class PlayGamesPlatform {
        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get; private set; }

        /// <summary>What was reported: achievement id -> progress, leaderboard id -> last score.</summary>
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
            Debug.Log("PlayGames: InitializeInstance");
            Instance ??= new PlayGamesPlatform();
        }

        /// <summary>Makes Play Games the social platform: Social.localUser stands for its player.</summary>
        public static PlayGamesPlatform Activate() {
            Debug.Log("PlayGames: Activate");
            return Instance ??= new PlayGamesPlatform();
        }

        public void SignOut() {
            Debug.Log("PlayGames: SignOut");
            Social.SignOut();
        }
        public void ShowLeaderboardUI(string leaderboardId) => Debug.Log("PlayGames: ShowLeaderboardUI " + leaderboardId);
        public void ShowAchievementsUI() => Debug.Log("PlayGames: ShowAchievementsUI");

        public void ReportProgress(string achievementId, double progress, Action<bool> callback) {
            Debug.Log("PlayGames: ReportProgress " + achievementId + " " + progress);
            if (Social.localUser.authenticated) achievements[achievementId] = progress;
            callback?.Invoke(Social.localUser.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback) {
            Debug.Log("PlayGames: ReportScore " + score + " on " + board);
            if (Social.localUser.authenticated) scores[board] = score;
            callback?.Invoke(Social.localUser.authenticated);
        }
    }
}
