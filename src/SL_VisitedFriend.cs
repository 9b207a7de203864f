using System;

/// <summary>
/// A friend visit; lastVisited in Unix seconds.
/// </summary>
[Serializable]
public struct SL_VisitedFriend {
    public long lastVisited;
}
