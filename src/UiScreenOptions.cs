/*
 * Options screen that mirrors the saved sound, music, frame-rate and control-scheme flags in
 * GameSettings. On activation the toggles and labels are loaded from those flags, and the four
 * cards are laid out and animated in. Each button handler then writes its flag back and passes it
 * to what it affects: AudioManager, the quality settings, or the game screen's controls. Home,
 * Back and the debug space key all return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiScreenOptions : UiScreen
{
	public RectTransform soundsRT;
	public RectTransform musicRT;
	public RectTransform controlsRT;
	public RectTransform fpsRT;

	public Text soundsButtonText;
	public Text musicButtonText;
	public Text fpsButtonText;

	public CanvasGroup canvasDpad;
	public CanvasGroup canvasSwipe;

	public UiPlaceholderGrid grid;
	public Toggle toggleMusic;
	public Toggle toggleSound;
	public Toggle toggleFps;

	protected override void ScreenActivation()
	{
		// Each toggle is set from the stored flag, then its label is rebuilt from that same flag.
		toggleSound.isOn = Singleton<GameSettings>.Instance.data.options.sound;
		SetSoundVisual();
		 
		toggleMusic.isOn = Singleton<GameSettings>.Instance.data.options.music;
		SetMusicVisual();

		toggleFps.isOn = Singleton<GameSettings>.Instance.data.options.fps60;
		SetFpsVisual();

		// The grid is refilled in display order (controls, sounds, music, fps) before
		// RepositionAll lays the cards out. The Show delays below stagger them in a different
		// order: sounds 0, music 0.1, controls 0.2 and fps 0.4 seconds.
		grid.Clear(true);
		grid.Add(this.controlsRT);
		grid.Add(this.soundsRT);
		grid.Add(this.musicRT);
		grid.Add(this.fpsRT);
		grid.RepositionAll();
		this.soundsRT.GetComponent<UiCard>().BaseInit();
		this.soundsRT.GetComponent<UiCard>().Show(0f);
		this.musicRT.GetComponent<UiCard>().BaseInit();
		this.musicRT.GetComponent<UiCard>().Show(0.1f);
		this.controlsRT.GetComponent<UiCard>().BaseInit();
		this.controlsRT.GetComponent<UiCard>().Show(0.2f);
		this.fpsRT.GetComponent<UiCard>().BaseInit();
		this.fpsRT.GetComponent<UiCard>().Show(0.4f);
		this.soundsRT.gameObject.SetActive(true);
		this.musicRT.gameObject.SetActive(true);
		this.controlsRT.gameObject.SetActive(true);
		this.fpsRT.gameObject.SetActive(true);

		SetControlsVisual();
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
		ExecuteButtonHome();
	}

	public void ExecuteButtonHome()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void ExecuteButtonSound()
	{
		// The new value is read from the toggle's own state rather than by inverting the stored
		// flag, so the toggle decides what is saved.
		Singleton<GameSettings>.Instance.data.options.sound = toggleSound.isOn;
		SetSoundVisual();

		Singleton<AudioManager>.Instance.SetSounds();
	}

	public void ExecuteButtonMusic()
	{
		Singleton<GameSettings>.Instance.data.options.music = toggleMusic.isOn;
		SetMusicVisual();

		Singleton<AudioManager>.Instance.SetMusic();
	}

	public void ExecuteButtonFps()
	{
		Singleton<GameSettings>.Instance.data.options.fps60 = toggleFps.isOn;
		SetFpsVisual();

		// The fps60 flag is passed straight to SetQualitySettings, so the quality settings change
		// in the same click as the label.
		Singleton<GameSettings>.Instance.SetQualitySettings(Singleton<GameSettings>.Instance.data.options.fps60);

		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void ExecuteButtonControls()
	{
		// Controls have no toggle here. The dpad flag is inverted, the highlight is redrawn, the
		// game screen's RefreshControl is called and the change is logged to analytics.
		Singleton<GameSettings>.Instance.data.options.dpad = !Singleton<GameSettings>.Instance.data.options.dpad;
		SetControlsVisual();
		Singleton<UiManager>.Instance.screenGame.RefreshControl();
		Analytics.Instance.logControlEvent();

		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	private void SetSoundVisual()
	{
		if (Singleton<GameSettings>.Instance.data.options.sound)
		{
			soundsButtonText.text = "SOUNDS: ON";
		}
		else
		{
			soundsButtonText.text = "SOUNDS: OFF";
		}
	}

	private void SetMusicVisual()
	{
		if (Singleton<GameSettings>.Instance.data.options.music)
		{
			musicButtonText.text = "MUSIC: ON";
		}
		else
		{
			musicButtonText.text = "MUSIC: OFF";
		}
	}

	private void SetFpsVisual()
	{
		if (Singleton<GameSettings>.Instance.data.options.fps60)
		{
			fpsButtonText.text = "60 FPS";
		}
		else
		{
			fpsButtonText.text = "30 FPS";
		}
	}

	private void SetControlsVisual()
	{
		// The chosen scheme's canvas is drawn at full opacity and the other is dimmed to 0.3.
		if (Singleton<GameSettings>.Instance.data.options.dpad)
		{
			canvasDpad.alpha = 1f;
			canvasSwipe.alpha = 0.3f;
		}
		else
		{
			canvasDpad.alpha = 0.3f;
			canvasSwipe.alpha = 1f;
		}
	}

	public override void GoBack()
	{
		ExecuteButtonHome();
	}
}
