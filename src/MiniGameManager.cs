using System;

/// <summary>
/// Opens a mini game for a bomb and closes it again.
/// </summary>
public class MiniGameManager : Singleton<MiniGameManager> {
    public MiniGame currentMiniGame;
    public BaseBomb currentBomb;
    /// <summary>
    /// Index of the difficulty settings the mini game's preferences chose.
    /// </summary>
    public int currentDifficulty;

    public void Activate(BaseBomb bomb) { throw new NotImplementedException(); }
    public void Deactivate() { throw new NotImplementedException(); }
}
