using System;
using UnityEngine;

/// <summary>
/// In-game HUD screen: shows the game bar while a run is on screen; Back pauses the run.
/// </summary>
public class UiScreenGame : UiScreen {
    protected override void ScreenActivation() {
        Singleton<UiManager>.Instance.gameBar.Show();
    }

    protected override void ScreenDeactivation() {
        Singleton<UiManager>.Instance.gameBar.Hide();
    }

    /// <summary>
    /// Space does nothing during a run.
    /// </summary>
    public override void DebugOnInputKeySpace() {
    }

    public override void GoBack() {
        ExecuteButtonPause();
    }

    /// <summary>
    /// Pause button: stops the run (flag and time scale; Pause's resume restores both) and opens Pause.
    /// Ignored while the game is already paused (checkpoint, mini game, game over).
    /// </summary>
    public void ExecuteButtonPause() {
        if (GameStateManager.isPaused) return;
        Singleton<GameMaster>.Instance.PauseGame();
        Time.timeScale = 0f;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Pause, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }

    public void DeactivateFriendArrow() { throw new NotImplementedException(); }
    public void DeactivateGateTimer() { throw new NotImplementedException(); }
    public void ActivateGateTimer(Vector3 worldPosition) { throw new NotImplementedException(); }
    public void SetGateTimer(float timer) { throw new NotImplementedException(); }
    public void ActivateGateTimerWarning() { throw new NotImplementedException(); }
    public void EndGateTimer() { throw new NotImplementedException(); }
    public void AddRemovedArmorUi(int value) { throw new NotImplementedException(); }
    public void RefreshControl() { throw new NotImplementedException(); }
}
