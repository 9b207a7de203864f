using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game HUD screen: shows the game bar and the bombs' timers while a run is on screen, the gate's countdown, the
/// armor lost, the arrow to a friend's box, the D-pad or swipe control and the EMP and flash buttons; Back pauses the run.
/// </summary>
public class UiScreenGame : UiScreen {
    public GameObject gateTimer;
    public Text gateTimerText;
    /// <summary>
    /// Played from the last 5 seconds of the gate's countdown on.
    /// </summary>
    public TweenScale gateTimerWarning;
    public Text armorLostText;
    public TweenPlayer armorLostTween;
    public GameObject friendArrow;
    public GameObject dpad;

    protected override void ScreenActivation() {
        Singleton<UiManager>.Instance.gameBar.Show();
        Singleton<UiObjectPoolManager>.Instance.bombTimerContainer.gameObject.SetActive(true);
        RefreshControl();
    }

    protected override void ScreenDeactivation() {
        Singleton<UiManager>.Instance.gameBar.Hide();
        Singleton<UiObjectPoolManager>.Instance.bombTimerContainer.gameObject.SetActive(false);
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

    public void ExecuteButtonUp() {
        Bounce.instance.Move(Bounce.Direction.UP);
    }

    public void ExecuteButtonDown() {
        Bounce.instance.Move(Bounce.Direction.DOWN);
    }

    public void ExecuteButtonLeft() {
        Bounce.instance.Move(Bounce.Direction.LEFT);
    }

    public void ExecuteButtonRight() {
        Bounce.instance.Move(Bounce.Direction.RIGHT);
    }

    /// <summary>
    /// EMP button: one of the saved EMPs stops the level's bombs (not while it cools down).
    /// </summary>
    public void ExecuteButtonEmp() {
        Singleton<GameMaster>.Instance.UseEmp();
    }

    /// <summary>
    /// Flash button: one of the saved flash grenades stuns the units (not while it cools down).
    /// </summary>
    public void ExecuteButtonFlash() {
        Singleton<GameMaster>.Instance.UseFlash();
    }

    public void DeactivateFriendArrow() {
        friendArrow.SetActive(false);
    }

    public void DeactivateGateTimer() {
        gateTimer.SetActive(false);
    }

    /// <summary>
    /// Shows the gate's countdown at the gate.
    /// </summary>
    public void ActivateGateTimer(Vector3 worldPosition) {
        gateTimer.SetActive(true);
        gateTimer.transform.position = worldPosition;
        gateTimerWarning.ResetToStart();
    }

    public void SetGateTimer(float timer) {
        gateTimerText.text = Mathf.CeilToInt(timer).ToString();
    }

    public void ActivateGateTimerWarning() {
        gateTimerWarning.PlayForward();
    }

    public void EndGateTimer() {
        gateTimerText.text = "0";
        gateTimerWarning.ResetToStart();
    }

    /// <summary>
    /// Pops up the armor points just lost.
    /// </summary>
    public void AddRemovedArmorUi(int value) {
        armorLostText.text = "-" + value;
        armorLostTween.Play();
    }

    /// <summary>
    /// D-pad buttons with the D-pad option, else swipes (Bounce reads the option).
    /// </summary>
    public void RefreshControl() {
        dpad.SetActive(Singleton<GameSettings>.Instance.data.options.dpad);
    }
}
