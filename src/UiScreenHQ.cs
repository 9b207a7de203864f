using UnityEngine;

/// <summary>
/// Headquarters screen between two segments of a run; Continue (also Back and Space) starts the next segment.
/// </summary>
public class UiScreenHQ : UiScreen {
    /// <summary>
    /// Set by an HQ offer card when it is bought.
    /// </summary>
    public bool previousUsedCharacterSale;
    public bool previousUsedFreeMoney;
    public bool previousUsedDoubleCoins;
    public bool previousUsedEmpBomb;
    public bool previousUsedFlash;

    /// <summary>
    /// Loads a video for the video-priced offers. The offer cards themselves are not laid out here yet.
    /// </summary>
    protected override void ScreenActivation() {
        Singleton<AdsController>.Instance.RequestVideo();
    }

    protected override void ScreenDeactivation() {
    }

    protected override void InternetConnectionChanged() {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace() {
        ExecuteButtonContinue();
    }

    public override void GoBack() {
        ExecuteButtonContinue();
    }

    /// <summary>
    /// Back to the Game screen and on to the next segment, as Promotion's continue does.
    /// </summary>
    public void ExecuteButtonContinue() {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
        Singleton<GameMaster>.Instance.NextGame();
    }
}
