/*
 * Keeps platform feature flags as inspector fields and lets SetPlatformSettings overwrite them
 * with a preset for a platform type. After the switch, the flags are mirrored into a private
 * PlatformSettings struct and the chosen type is stored in platformSettingsType.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildPreferences : Singleton<BuildPreferences>
{
	public enum PlatformSettingsType
	{
		Autodetect,
		Custom,
		IOS,
		AndroidMobile,
		AndroidConsole,
		AndroidNvidiaShield
	}

	public struct PlatformSettings
	{
		public bool gamePad;

		public bool autoswitchGamePad;

		public bool graphicRaycaster;

		public bool overScan;

		public bool googleTV;

		public bool showInterstitial;

		public bool fps60;
	}

	public PlatformSettingsType platformSettingsType;

	[Space]
	public bool gamePad;

	[Tooltip("Autoswitch between gamepad and touch/mouse")]
	public bool autoswitchGamePad = true;

	public bool graphicRaycaster = true;

	public bool overScan;

	public bool googleTV;

	public bool showInterstitial = true;

	public bool fps60;

	private PlatformSettings mPlatformSettings;

	private PlatformSettingsType mPlatformSettingsType;

	private void Awake()
	{
	}

	private void Update()
	{
	}

	private void UpdateInputs()
	{
	}

	/// <summary>
	/// IOS and AndroidMobile write identical values. AndroidConsole differs from
	/// AndroidNvidiaShield only in turning overScan on. Autodetect and Custom match no case, so the
	/// current field values are left as they are.
	/// </summary>
	public void SetPlatformSettings(PlatformSettingsType settings)
	{
		switch (settings)
		{
		case PlatformSettingsType.IOS:
			gamePad = true;
			autoswitchGamePad = true;
			graphicRaycaster = true;
			overScan = false;
			googleTV = false;
			showInterstitial = true;
			fps60 = false;
			break;
		case PlatformSettingsType.AndroidConsole:
			gamePad = true;
			autoswitchGamePad = true;
			graphicRaycaster = true;
			overScan = true;
			googleTV = false;
			showInterstitial = false;
			fps60 = true;
			break;
		case PlatformSettingsType.AndroidNvidiaShield:
			gamePad = true;
			autoswitchGamePad = true;
			graphicRaycaster = true;
			overScan = false;
			googleTV = false;
			showInterstitial = false;
			fps60 = true;
			break;
		case PlatformSettingsType.AndroidMobile:
			gamePad = true;
			autoswitchGamePad = true;
			graphicRaycaster = true;
			overScan = false;
			googleTV = false;
			showInterstitial = true;
			fps60 = false;
			break;
		}
		// The struct is filled after the switch, so for Autodetect or Custom it captures whatever
		// the inspector fields hold when the method is called.
		mPlatformSettings.gamePad = gamePad;
		mPlatformSettings.autoswitchGamePad = autoswitchGamePad;
		mPlatformSettings.graphicRaycaster = graphicRaycaster;
		mPlatformSettings.overScan = overScan;
		mPlatformSettings.googleTV = googleTV;
		mPlatformSettings.showInterstitial = showInterstitial;
		mPlatformSettings.fps60 = fps60;
		platformSettingsType = settings;
		Debug.Log("Platform settings is set to " + settings.ToString());
	}
}
