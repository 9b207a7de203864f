using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The last leaderboards received from the server (DatabaseHandler fills them).
/// </summary>
public class LeaderboardData : Singleton<LeaderboardData> {

    /// <summary>
    /// One line of a leaderboard; yourScore marks the player's own line.
    /// </summary>
    public class LeaderboardRecord {
        public int rank;
        public string name;
        public int score;
        public int characterID;
        public string countryCode;
        public bool yourScore;
        public Sprite profilePicture;
    }

    public List<LeaderboardRecord> leaderboard = new List<LeaderboardRecord>();
    public List<LeaderboardRecord> leaderboardLocal = new List<LeaderboardRecord>();
    public List<LeaderboardRecord> leaderboardFriend = new List<LeaderboardRecord>();
}
