/*
 * Mini-games unlock by rank: each becomes available once the saved rank reaches its threshold,
 * which is 2 by default, inclusive.
 */
using UnityEngine;

public class MiniGamePreferences : Singleton<MiniGamePreferences> {

    public int rankFuses = 2;
    public int rankCodeLock = 2;

    public bool isFusesAvailable {
        get {
            return Singleton<GameSettings>.Instance.data.rank >= rankFuses;
        }
    }
    public bool isCodeLockAvailable {
        get {
            return Singleton<GameSettings>.Instance.data.rank >= rankCodeLock;
        }
    }

}
