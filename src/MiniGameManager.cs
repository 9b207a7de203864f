using UnityEngine;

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

    /// <summary>
    /// Picks the fuses or the code lock among those the rank allows (at random when both are),
    /// generates its round and opens the MiniGames screen.
    /// </summary>
    public void Activate(BaseBomb bomb) {
        currentBomb = bomb;
        UiScreenMiniGames screen = Singleton<UiManager>.Instance.screenMiniGames;
        MiniGamePreferences prefs = Singleton<MiniGamePreferences>.Instance;
        bool fuses = prefs.isFusesAvailable && (!prefs.isCodeLockAvailable || Random.Range(0, 2) == 0);
        currentMiniGame = fuses ? (MiniGame)screen.miniGameFuses : screen.miniGameCodeLock;
        currentMiniGame.Generate();
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MiniGames);
    }

    /// <summary>
    /// Returns to the run's Game screen.
    /// </summary>
    public void Deactivate() {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game);
    }
}
