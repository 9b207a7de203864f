/*
 * Quit confirmation screen. No, Back and the debug space key all return to the main menu with a
 * click sound; Yes calls Application.Quit.
 */
using UnityEngine;

public class UiScreenQuit : UiScreen
{
    protected override void ScreenActivation()
    {
    }

    protected override void ScreenDeactivation()
    {
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonNo();
    }

    public override void GoBack()
    {
        ExecuteButtonNo();
    }

    public void ExecuteButtonNo()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }

    public void ExecuteButtonYes()
    {
        // Application.Quit has no effect inside the Unity editor, so Yes closes only a built
        // player.
        Application.Quit();
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }
}
