/*
 * Profile screen for account actions: Facebook login, profile picture and friend invites, Google
 * sign-in with achievements and leaderboards, and editing the nickname. Activation lays out and
 * animates the cards, then each Set*Visual method reads the current login state or stored name and
 * shows or hides the matching objects. Button handlers call FacebookController or SocialManager.
 * The nickname is sent to DatabaseHandler in a coroutine whose callback reports the result on
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class UiScreenProfile : UiScreen
{
	public Image facebookProfile;
	public Text facebookButtonText;
	public Text googleText;
	
	public GameObject friendsObject;
	public GameObject googleObject;
	public GameObject facebookProfileObject;
	public GameObject facebookButtonObject;
	public GameObject achievementButtonObject;
	public GameObject leaderboardsButtonObject;
	public InputField profileInputField;

	public UiPlaceholderGrid grid;
	public UiCard[] cards;

	/// <summary>
	/// False while a nickname request is in flight, so further edits are ignored until the callback
	/// sets it back.
	/// </summary>
	private bool canSend = true;

	protected override void ScreenActivation()
	{
		grid.Clear(true);
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].BaseInit();
			cards[i].gameObject.SetActive(true);
			cards[i].Show(i * 0.1f);

			grid.Add(cards[i].GetComponent<RectTransform>());
		}
		grid.RepositionAll();

		SetFacebookVisual();
		SetFriendsVisual();
		SetGoogleVisual();
		SetAchLeaderboardsVisual();
		SetProfileVisual();
	}

	protected override void ScreenDeactivation()
	{
	}

	public void ExecuteButtonHome()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public override void DebugOnInputKeySpace()
	{
		ExecuteButtonHome();
	}

	public override void GoBack()
	{
		ExecuteButtonHome();
	}

	#region FACEBOOK
	public void SetFacebookVisual()
	{
		if (!FB.IsLoggedIn)
		{
			facebookButtonText.text = "LOGIN";
		}
		else
		{
			facebookButtonText.text = "LOGOUT";
		}

		// The picture replaces the button only when logged in with mePicture loaded. When logged
		// in without a picture, the button stays visible and reads LOGOUT.
		if (FB.IsLoggedIn && Singleton<FacebookController>.Instance.mePicture != null)
		{
			facebookButtonObject.SetActive(false);
			facebookProfileObject.SetActive(true);
			facebookProfile.sprite = Singleton<FacebookController>.Instance.mePicture;
		}
		else
		{
			facebookButtonObject.SetActive(true);
			facebookProfileObject.SetActive(false);
		}
	}

	public void ExecuteButtonFacebook()
	{
		if (!FB.IsLoggedIn)
		{
			Singleton<FacebookController>.Instance.Login();
		}
		else
		{
			Singleton<FacebookController>.Instance.LogOut();
		}

		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void SetFriendsVisual()
	{
		friendsObject.SetActive(FB.IsLoggedIn);
	}

	public void ExecuteButtonFriends()
	{
		Singleton<FacebookController>.Instance.Invite();
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}
	#endregion

	#region GOOGLE
	public void SetGoogleVisual()
	{
		// The Google card is shown only on Android, but its label follows SocialManager's sign-in
		// state on any platform.
		googleObject.SetActive(Application.platform == RuntimePlatform.Android);

		if (Singleton<SocialManager>.Instance.isSignedIn)
		{
			googleText.text = "Logout";
		}
		else
		{
			googleText.text = "Login";
		}
	}


	public void SetAchLeaderboardsVisual()
	{
		// Achievements and leaderboards are reachable only while signed in.
		if (Singleton<SocialManager>.Instance.isSignedIn)
		{
			Debug.Log("SetAchLeaderboardsVisual-true");
			achievementButtonObject.SetActive(true);
			leaderboardsButtonObject.SetActive(true);
		}
		else
		{
			Debug.Log("SetAchLeaderboardsVisual-false");
			achievementButtonObject.SetActive(false);
			leaderboardsButtonObject.SetActive(false);
		}
	}


	public void ExecuteButtonGoogle()
	{
		if (Singleton<SocialManager>.Instance.isSignedIn)
		{
			Singleton<SocialManager>.Instance.SignOut();
		}
		else
		{
			Singleton<SocialManager>.Instance.SignIn();
		}

		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void ExecuteButtonAchievements()
	{
		Singleton<SocialManager>.Instance.ShowAchievements();
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void ExecuteButtonLeaderboards()
	{
		Singleton<SocialManager>.Instance.ShowLeaderboard();
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}
	#endregion

	#region PROFILE
	public void SetProfileVisual()
	{
		// The field shows the stored playerName, not whatever was last typed.
		profileInputField.text = Singleton<GameSettings>.Instance.data.playerName;
	}

	public void OnInputEndEdit()
	{
		if (canSend)
		{
			canSend = false;

			// The typed text is sent as it is, and the lambda receives the NicknameStatus the
			// coroutine reports.
			StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestChangePlayername(profileInputField.text, (status) =>
			{
			//Enable button
			canSend = true;

			//Apply playername change
			SetProfileVisual();

				// canSend is restored and the field is reloaded from GameSettings before the
				// message, so the typed text is replaced by the stored name. Any status value
				// other than OK, Failed and NotValid shows no notice but is still logged.
				switch (status)
				{
					case DatabaseHandler.NicknameStatus.OK:
						Singleton<UiManager>.Instance.NotifyOnScreen("NICKNAME SUCCESSFULLY CHANGED", 2f);
						break;

					case DatabaseHandler.NicknameStatus.Failed:
						Singleton<UiManager>.Instance.NotifyOnScreen("NICKNAME ALREADY TAKEN", 2f);
						break;

					case DatabaseHandler.NicknameStatus.NotValid:
						Singleton<UiManager>.Instance.NotifyOnScreen("CHARACTERS NOT ALLOWED", 2f);
						break;
				}

				Debug.Log(status);

			}));
		}
	}
	#endregion
}
