using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Facebook.Unity;

/// <summary>
/// Talks to the game's online server at serverUrl: player registration, nickname, highscore and
/// leaderboards. A request that cannot reach the server is logged and ends without an answer.
/// </summary>
public class DatabaseHandler : Singleton<DatabaseHandler> {

    public enum NicknameStatus { OK, Failed, NotValid }

    public string serverUrl;

    private bool startingDataPending;

    private SaveData data { get { return Singleton<GameSettings>.Instance.data; } }

    /// <summary>
    /// Fetches the saved player, or registers a new one when the server does not know it, and
    /// stores id, secret, name and country in the save.
    /// </summary>
    public IEnumerator IE_RequestStartingData() {
        startingDataPending = true;
        UnityWebRequest request = Post("player/start", new { id = data.playerID, secret = data.playerSecret });
        yield return request.SendWebRequest();
        startingDataPending = false;
        JObject answer = Answer(request);
        if (answer == null) yield break;

        data.playerID = (int)answer["id"];
        data.playerSecret = (string)answer["secret"];
        data.playerName = (string)answer["name"];
        data.country = (string)answer["country"];
    }

    /// <summary>
    /// Fills the global, local and friends lists of LeaderboardData. Waits for a starting-data
    /// request still running, so a new player already has an id.
    /// </summary>
    public IEnumerator IE_RequestLeaderboard() {
        while (startingDataPending) yield return null;

        List<string> friends = FB.IsLoggedIn ? Singleton<FacebookController>.Instance.friendIds : null;
        UnityWebRequest request = Post("leaderboard", new { id = data.playerID, secret = data.playerSecret, fbId = data.playerFBID, friends });
        yield return request.SendWebRequest();
        JObject answer = Answer(request);
        if (answer == null) yield break;

        LeaderboardData leaderboards = Singleton<LeaderboardData>.Instance;
        leaderboards.leaderboard = answer["global"].ToObject<List<LeaderboardData.LeaderboardRecord>>();
        leaderboards.leaderboardLocal = answer["local"].ToObject<List<LeaderboardData.LeaderboardRecord>>();
        leaderboards.leaderboardFriend = answer["friends"].ToObject<List<LeaderboardData.LeaderboardRecord>>();
    }

    /// <summary>
    /// Sends the highscore with the equipped character; the server keeps the best.
    /// </summary>
    public IEnumerator IE_RequestUpdateLeaderboard(int highscore) {
        UnityWebRequest request = Post("player/highscore", new { id = data.playerID, secret = data.playerSecret, fbId = data.playerFBID,
            score = highscore, characterID = (int)data.characterEquipped });
        yield return request.SendWebRequest();
        Answer(request);
    }

    /// <summary>
    /// Asks the server for a new nickname; on OK it is stored in the save before the callback runs. A request
    /// that fails answers Failed.
    /// </summary>
    public IEnumerator IE_RequestChangePlayername(string name, Action<NicknameStatus> callback) {
        UnityWebRequest request = Post("player/name", new { id = data.playerID, secret = data.playerSecret, name });
        yield return request.SendWebRequest();
        JObject answer = Answer(request);
        string status = answer == null ? null : (string)answer["status"];
        if (status == "OK") data.playerName = (string)answer["name"];
        callback(status == "OK" ? NicknameStatus.OK : status == "NotValid" ? NicknameStatus.NotValid : NicknameStatus.Failed);
    }

    private UnityWebRequest Post(string route, object body) {
        return UnityWebRequest.Post(serverUrl + route, JsonConvert.SerializeObject(body), "application/json");
    }

    /// <summary>
    /// The server's answer, or null (logged) when the request failed.
    /// </summary>
    private JObject Answer(UnityWebRequest request) {
        if (request.error == null) return JObject.Parse(request.downloadHandler.text);
        Debug.Log("DatabaseHandler: request failed: " + request.error + " " + request.downloadHandler.text);
        return null;
    }
}
