/*
 * Single UI controller that holds every screen, bar and fader, and tracks the current and previous
 * screen. SwitchToScreen runs a coroutine that locks input, sets the fader and menu bar,
 * deactivates the old screen, waits for it to finish, then activates the new one and unlocks input
 * again. Awake sends play to the Loader scene when GameSettings is missing. Otherwise Start loads
 * the Game scene additively, and Update starts the game once that scene is loaded while the
 * tutorial is in its Start state. Update also polls the internet connection every frame and passes
 * any change on to the active screen. DetectScreenAspectRatio sorts the canvas and window shapes
 * into fixed aspect-ratio buckets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiManager : Singleton<UiManager> {

	/// <summary>
	/// Each value other than None matches one screen field. None leaves currentUiScreen null.
	/// </summary>
	public enum Screens
	{
		None,
		MainMenu,
		Game,
		HQ,
		Aftermatch,
		Pause,
		MiniGames,
		Characters,
		Promotion,
		Debug,
		Storage,
		Store,
		Quests,
		Options,
		PowerUps,
		Quit,
		Leaderboards,
        Profile
	}

	/// <summary>
	/// Buckets filled in by DetectScreenAspectRatio. The ratio is always the long side over the
	/// short side, so it is at least 1.
	/// </summary>
	public enum ScreenAspectRatio
	{
		_3_2,
		_4_3,
		_16_9,
		_widerThen_16_9,
        Other
	}

	public Camera screenCamera;
	public GameObject backgroundTest;

    /// <summary>
    /// Changes only inside IE_SwitchToScreen, after the old screen has finished deactivating.
    /// </summary>
    public Screens currentScreen
    {
        get;
        private set;
    }
    public UiScreen currentUiScreen
    {
        get;
        private set;
    }
    public UiManager.ScreenAspectRatio screenAspectRatio
    {
        get;
        private set;
    }
    public UiManager.ScreenAspectRatio gameAspectRatio
    {
        get;
        private set;
    }
    public float screenAspectRatioFloat
    {
        get;
        private set;
    }
    public float gameAspectRatioFloat
    {
        get;
        private set;
    }
    public Screens previousScreen
    {
        get;
        private set;
    }
    public bool isInternet
    {
        get;
        private set;
    }
    /// <summary>
    /// Set to true when leaving HQ or Promotion for the Store, and reset only in Awake.
    /// </summary>
    public bool oldData
    {
        get;
        set;
    }
	public UiCanvasGroupFader fader;
    public UiCanvasGroupFader faderLogo;

	public GameObject screenNotificationObject;
	public Text screenNotificationText;

	public UiMenuBar menuBar;
	public UiGameBar gameBar;
	public UiScreenMainMenu screenMainMenu;
	public UiScreenHQ screenHQ;
	public UiScreenGame screenGame;
	public UiScreenAftermatch screenAftermatch;
	public UiScreenPause screenPause;
	public UiScreenMiniGames screenMiniGames;
	public UiScreenCharacters screenCharacters;
    public UiScreenPromotion screenPromotion;
    public UiScreenDebug screenDebug;
    public UiScreenStorage screenStorage;
    public UiScreenStore screenStore;
    public UiScreenQuests screenQuests;
	public UiScreenOptions screenOptions;
    public UiScreenPowerUps screenPowerUps;
    public UiScreenQuit screenQuit;
    public UiScreenLeaderboards screenLeaderboards;
    public UiScreenProfile screenProfile;
	public UiTutorial tutorial;

	GraphicRaycaster graphicRaycaster;
	bool mAllowInputs;
	RectTransform rt;
	/// <summary>
	/// Stays true until Update sees the Game scene loaded, so the start-of-game check runs once.
	/// </summary>
	bool loadGameScene;
	Scene gameScene;
	WaitForEndOfFrame waitEndOfFrame;

	/// <summary>
	/// When no GameSettings object exists, the Loader scene is loaded and no setup happens at all.
	/// Otherwise every screen is hidden, so that only SwitchToScreen can show one.
	/// </summary>
	void Awake()
	{
        if (GameObject.FindWithTag("GameSettings") == null)
        {
            SceneManager.LoadScene("Loader");
        }
        else
        {
            DetectScreenAspectRatio();

            graphicRaycaster = GetComponent<GraphicRaycaster>();
            screenMainMenu.gameObject.SetActive(false);
            screenHQ.gameObject.SetActive(false);
            screenGame.gameObject.SetActive(false);
            screenAftermatch.gameObject.SetActive(false);
            screenPause.gameObject.SetActive(false);
            screenMiniGames.gameObject.SetActive(false);
            screenCharacters.gameObject.SetActive(false);
            screenPromotion.gameObject.SetActive(false);
            screenDebug.gameObject.SetActive(false);
            screenStorage.gameObject.SetActive(false);
            screenStore.gameObject.SetActive(false);
            screenQuests.gameObject.SetActive(false);
            screenOptions.gameObject.SetActive(false);
            screenPowerUps.gameObject.SetActive(false);
            screenQuit.gameObject.SetActive(false);
            screenLeaderboards.gameObject.SetActive(false);
            screenProfile.gameObject.SetActive(false);
            screenNotificationObject.SetActive(false);
            menuBar.Hide();

            currentScreen = Screens.None;
            previousScreen = Screens.None;

            isInternet = false;
            backgroundTest.SetActive(false);
            // isInternet was just set to false, so on a connected device this call raises a change
            // and requests a video. No screen is active yet, so none is notified.
            CheckInternet();

            oldData = false;

			waitEndOfFrame = new WaitForEndOfFrame();
			loadGameScene = true;
			// In the tutorial's Start state no menu opens here. Update goes straight into the game
			// once the Game scene has loaded.
			if (TutorialManager.Instance.state != TutorialManager.State.Start) 
			{
				SwitchToScreen(Screens.MainMenu);
			}
        }
	}

    void Start()
    {
		// An additive load keeps this UI scene alive. The load finishes in a later frame, which is
		// why Update polls isLoaded.
		SceneManager.LoadScene ("Game", LoadSceneMode.Additive);
		gameScene = SceneManager.GetSceneByName ("Game");
    }

    void Update()
    {
        CheckInternet();

        if (Input.GetKeyDown(KeyCode.Space) && allowInputs && currentUiScreen != null)
        {
            currentUiScreen.DebugOnInputKeySpace();
        }

		if (loadGameScene && gameScene.isLoaded)
		{
			loadGameScene = false;
			if (TutorialManager.Instance.state == TutorialManager.State.Start)
			{
				UiManager.Instance.ActivateLogoFader();
                UiManager.Instance.SwitchToScreen(Screens.Game);
				GameMaster.Instance.StartGame();
			}
		}

        // Escape acts as back. An open pop-up takes priority; otherwise the current screen handles
        // it, but only once the tutorial is Done.
        if (Input.GetKeyDown(KeyCode.Escape) && allowInputs)
        {
            if (PopUpManager.Instance.isAnyPopUpVisible)
            {
				PopUpManager.Instance.GoBack();
            }
            else if (TutorialManager.Instance.state == TutorialManager.State.Done && currentUiScreen != null)
            {
                currentUiScreen.GoBack();
            }
        }

		if (Input.GetKeyDown(KeyCode.U))
		{
			PopUpManager.Instance.ShowNotification();
		}

        if (Input.GetKeyDown(KeyCode.I))
        {
            AudioManager.Instance.PlayCharacterSound(AudioManager.CharacterSoundType.BetterSuit);
        }
    }

	/// <summary>
	/// Compares the cached flag with the live status. Only on a change does it notify the active
	/// screen and request an ad video.
	/// </summary>
	void CheckInternet()
	{
		if (isInternet != InternetConnectionStatus.IsInternetConnection())
		{
			isInternet = InternetConnectionStatus.IsInternetConnection();
			InternetConnectionChanged(isInternet);

			AdsController.Instance.RequestVideo();
		}
	}

    /// <summary>
    /// Setting this pushes the value on to the GraphicRaycaster through UpdateInputs.
    /// </summary>
    public bool allowInputs
    {
        get
        {
            return mAllowInputs;
        }
        set
        {
            mAllowInputs = value;
            UpdateInputs();
        }
    }

    public void UpdateInputs()
    {
        allowRaycasting = mAllowInputs;
    }

	/// <summary>
	/// The getter reads the raycaster's actual state. When BuildPreferences turns raycasting off,
	/// the setter keeps the raycaster disabled whatever value it is given, so the getter can differ
	/// from allowInputs.
	/// </summary>
	public bool allowRaycasting
    {
        get
        {
            return graphicRaycaster.enabled;
        }
        set
        {
            if (BuildPreferences.Instance.graphicRaycaster)
            {
                graphicRaycaster.enabled = value;
            }
            else
            {
                graphicRaycaster.enabled = false;
            }
        }
    }

	#region SwitchToScreen

	/// <summary>
	/// The analytics event is logged at once, before the delayed switch. Every call starts its own
	/// coroutine, and nothing cancels a pending one.
	/// </summary>
	public void SwitchToScreen(Screens screen, float delay = 0.3f)
	{
        Analytics.Instance.logScreenEvent(screen.ToString());
		StartCoroutine(IE_SwitchToScreen(screen, delay));
	}

	IEnumerator IE_SwitchToScreen(Screens screen, float delay)
	{
		allowInputs = false;

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(delay));

		// Game hides both the fader and the menu bar. Pause shows the fader without the bar. Every
		// other screen shows both.
		if (screen == Screens.Game)
		{
			fader.Hide();
			menuBar.Hide();
		}
		else if (screen == Screens.Pause)
		{
			fader.Show();
			menuBar.Hide();
		}
		else
		{
			fader.Show();
			menuBar.Show();
		}

		// The coin button is made usable again for every target except Store, which disables it
		// when it activates.
		if (screen != Screens.Store)
		{
			menuBar.coinsButton.interactable = true;
		}


		// Deactivates the screen being left, which is still recorded in currentScreen.
		switch (currentScreen)
		{
			case Screens.None:
				break;

			case Screens.MainMenu:
				screenMainMenu.Deactivate();
				break;

			case Screens.HQ:
				screenHQ.Deactivate();
				if (screen == Screens.Store)
				{
					oldData = true;
				}
				break;

			case Screens.Game:
				screenGame.Deactivate();
				break;

			case Screens.Aftermatch:
				screenAftermatch.Deactivate();
				break;

			case Screens.Pause:
				screenPause.Deactivate();
				break;

			case Screens.MiniGames:
				screenMiniGames.Deactivate();
				break;

			case Screens.Characters:
				screenCharacters.Deactivate();
				break;

			case Screens.Promotion:
				if (screen == Screens.Store)
				{
					oldData = true;
				}
				screenPromotion.Deactivate();
				break;

			case Screens.Debug:
				screenDebug.Deactivate();
				break;

			case Screens.Storage:
				screenStorage.Deactivate();
				break;

			case Screens.Store:
				screenStore.Deactivate();
				break;

			case Screens.Quests:
				screenQuests.Deactivate();
				break;

			case Screens.Options:
				screenOptions.Deactivate();
				break;

			case Screens.PowerUps:
				screenPowerUps.Deactivate();
				break;

			case Screens.Quit:
				screenQuit.Deactivate();
				break;

            case Screens.Leaderboards:
                screenLeaderboards.Deactivate();
                break;

            case Screens.Profile:
                screenProfile.Deactivate();
                break;

			default:
				break;
		}

        previousScreen = currentScreen;

		// currentUiScreen still points at the old screen here. Waiting until it reports
		// IsActivated as false means the new screen never activates while the old one is still
		// closing. After a None screen this loop is skipped.
		while (currentUiScreen != null && currentUiScreen.IsActivated)
		{
			yield return waitEndOfFrame;
		}

		Debug.Log("SwitchingToScreen:" + screen);


		currentScreen = screen;

        menuBar.UpdateCoins(false, false);
        menuBar.UpdateMoney(false, false);

		if (screen == Screens.MainMenu)
		{
			menuBar.SetPlaceholders(UiMenuBar.PlaceholderType.MainMenu);
		}
		else
		{
			menuBar.SetPlaceholders(UiMenuBar.PlaceholderType.Normal);
		}

		// Activates the target screen with the current connection state and records it. MainMenu,
		// HQ, Promotion and Quests also request an ad video. MiniGames and Quit hide the menu bar
		// that was shown above.
		switch (screen)
		{
			case Screens.None:
				currentUiScreen = null;
				break;

			case Screens.MainMenu:
                AdsController.Instance.RequestVideo();
				screenMainMenu.Activate(isInternet);
				currentUiScreen = screenMainMenu;
				break;

			case Screens.HQ:
                AdsController.Instance.RequestVideo();
				screenHQ.Activate(isInternet);
				currentUiScreen = screenHQ;
				break;

			case Screens.Game:
				screenGame.Activate(isInternet);
				currentUiScreen = screenGame;
				break;

			case Screens.Aftermatch:
				screenAftermatch.Activate(isInternet);
				currentUiScreen = screenAftermatch;
				break;

			case Screens.Pause:
				screenPause.Activate(isInternet);
				currentUiScreen = screenPause;
				break;

			case Screens.MiniGames:
				menuBar.Hide();
                screenMiniGames.Activate(isInternet);
				currentUiScreen = screenMiniGames;
				break;

			case Screens.Characters:
				screenCharacters.Activate(isInternet);
				currentUiScreen = screenCharacters;
				break;

			case Screens.Promotion:
                AdsController.Instance.RequestVideo();
				screenPromotion.Activate(isInternet);
				currentUiScreen = screenPromotion;
				break;

			case Screens.Storage:
				screenStorage.Activate(isInternet);
				currentUiScreen = screenStorage;
				break;

			case Screens.Store:
				screenStore.Activate(isInternet);
				currentUiScreen = screenStore;
				menuBar.coinsButton.interactable = false;
				break;

            case Screens.Quests:
                AdsController.Instance.RequestVideo();
                screenQuests.Activate(isInternet);
                currentUiScreen = screenQuests;
                break;
            
            case Screens.Options:
				screenOptions.Activate(isInternet);
				currentUiScreen = screenOptions;
				break;

            case Screens.PowerUps:
                screenPowerUps.Activate(isInternet);
                currentUiScreen = screenPowerUps;
                break;

			case Screens.Debug:
				screenDebug.Activate(isInternet);
				currentUiScreen = screenDebug;
				break;

            case Screens.Quit:
                screenQuit.Activate(isInternet);
                currentUiScreen = screenQuit;
				menuBar.Hide();
                break;

            case Screens.Leaderboards:
                screenLeaderboards.Activate(isInternet);
                currentUiScreen = screenLeaderboards;
                break;

            case Screens.Profile:
                screenProfile.Activate(isInternet);
                currentUiScreen = screenProfile;
                break;


			default:
				break;
		}

        // Input stays locked for a further 0.3 seconds after activation. In total the lock lasts
        // for the delay, the deactivation wait and this pause.
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.3f));
		allowInputs = true;
	}

	#endregion

	/// <summary>
	/// The screen ratio comes from the canvas rect, or from the window size in the editor. The game
	/// ratio always comes from the window. Ratios below 1 are inverted, so portrait and landscape
	/// share a bucket: 1080 by 1920 gives 0.5625, then about 1.778, which is _16_9. Values between
	/// the ranges, such as 1.6, and values under 1.3 become Other.
	/// </summary>
	public void DetectScreenAspectRatio()
	{
		// canvasRect and canvasRectTransform return this cached rt, so they rely on this method
		// having run.
		rt = GetComponent<RectTransform>();

        float tempAspectRatioFloat;

        if (Application.isEditor)
        {
            tempAspectRatioFloat = (float)Screen.width / Screen.height;
        }
        else
        {
            tempAspectRatioFloat = rt.rect.width / rt.rect.height;
        }

        float tempGameScreenAspectRatioFloat = (float)Screen.width / Screen.height;

		if (tempAspectRatioFloat < 1)
			tempAspectRatioFloat = 1f/tempAspectRatioFloat;

		if (tempGameScreenAspectRatioFloat < 1)
			tempGameScreenAspectRatioFloat = 1f/tempGameScreenAspectRatioFloat;

        screenAspectRatioFloat = tempAspectRatioFloat;
        gameAspectRatioFloat = tempGameScreenAspectRatioFloat;

		if (tempAspectRatioFloat >= 1.45f && tempAspectRatioFloat <= 1.55f)
		{
			screenAspectRatio = ScreenAspectRatio._3_2;

		}
		else if (tempAspectRatioFloat >= 1.3f && tempAspectRatioFloat <= 1.4f)
		{
			screenAspectRatio = ScreenAspectRatio._4_3;
		}
		else if (tempAspectRatioFloat >= 1.7f && tempAspectRatioFloat <= 1.8f)
		{
			screenAspectRatio = ScreenAspectRatio._16_9;

		}
		else if (tempAspectRatioFloat > 1.8f)
		{
			screenAspectRatio = ScreenAspectRatio._widerThen_16_9;
		}
        else
        {
            screenAspectRatio = ScreenAspectRatio.Other;
        }

        if (tempGameScreenAspectRatioFloat >= 1.45f && tempGameScreenAspectRatioFloat <= 1.55f)
        {
            gameAspectRatio = ScreenAspectRatio._3_2;

        }
        else if (tempGameScreenAspectRatioFloat >= 1.3f && tempGameScreenAspectRatioFloat <= 1.4f)
        {
            gameAspectRatio = ScreenAspectRatio._4_3;
        }
        else if (tempGameScreenAspectRatioFloat >= 1.7f && tempGameScreenAspectRatioFloat <= 1.8f)
        {
            gameAspectRatio = ScreenAspectRatio._16_9;

        }
        else if (tempGameScreenAspectRatioFloat > 1.8f)
        {
            gameAspectRatio = ScreenAspectRatio._widerThen_16_9;
        }
        else
        {
            gameAspectRatio = ScreenAspectRatio.Other;
        }


        Debug.Log("Canvas width:" + rt.rect.width + " height:" + rt.rect.height + " aspect:" + screenAspectRatio);
        Debug.Log("Game width:" + Screen.width + " height:" + Screen.height + " aspect:" + gameAspectRatio);
	}

    public Rect canvasRect
    {
        get
        {
            return rt.rect;
        }
    }

	public RectTransform canvasRectTransform
	{
		get
		{
			return rt;
		}
	}

	/// <summary>
	/// Passes the change on only to a current screen that is still activated.
	/// </summary>
	public void InternetConnectionChanged(bool isInternet)
	{
        if (currentUiScreen != null && currentUiScreen.IsActivated)
        {
            currentUiScreen.InternetConnectionChanged(isInternet);
        }
	}

    public void ActivateLogoFader()
    {
        faderLogo.gameObject.SetActive(true);
        faderLogo.Show();
        FxPreloader.Instance.Load();
    }

    /// <summary>
    /// Stopping by name ends an earlier notification, so a new one restarts its timer. The text is
    /// set in the same frame as the coroutine starts.
    /// </summary>
    public void NotifyOnScreen(string text, float duration)
    {
        StopCoroutine("IE_NotifyOnScreen");
        StartCoroutine("IE_NotifyOnScreen", duration);
        screenNotificationText.text = text;
    }

    /// <summary>
    /// Shows the object and plays its tween, waits for the duration, calls Play(false), then waits
    /// 0.7 seconds before hiding the object.
    /// </summary>
    IEnumerator IE_NotifyOnScreen(float duration)
    {
        screenNotificationObject.SetActive(true);
        screenNotificationObject.GetComponent<TweenPlayer>().Play();

        yield return new WaitForSeconds(duration);

        screenNotificationObject.GetComponent<TweenPlayer>().Play(false);

        yield return new WaitForSeconds(0.7f);

        screenNotificationObject.SetActive(false);
    }

    public static bool isIosDevice
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }
}
