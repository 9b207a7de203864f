using System;

/// <summary>
/// How many tutorial rounds of each mini-game have been played.
/// </summary>
[Serializable]
public struct SL_MiniGames {
    public int tutorialPlayedFuses;
    public int tutorialPlayedCodeLock;
}
