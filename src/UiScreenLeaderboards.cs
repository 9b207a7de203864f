/*
 * Shows three leaderboards (global, local, friends) as a scrolling list and scrolls the list to
 * the player's own row. ScreenActivation and the toggle and arrow handlers each pass a record list
 * from LeaderboardData to Populate. Populate writes the first three records into fixed top lines
 * and puts every later record on a newly instantiated line, remembering the player's line in
 * myLineTransform. Populate then starts the scroll coroutine. Clear, OnLeaderboardPress and each
 * new scroll request stop that coroutine by name. Update flags each spawned line as visible or not
 * by its distance to the scroll view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

[System.Serializable]
public class UiScreenLeaderboards : UiScreen
{
	public enum LeaderboardType
	{
		Global,
		Local,
		Friends
	};

	public Toggle toggleGlobal;
	public Toggle toggleLocal;
	public Toggle toggleFriends;

	public Transform scrollContent;
	public Transform scrollViewTransform;
	public Transform viewportBottom;

	public GameObject leaderboardLinePrefab;
	public UiLeaderboardLine uiLine1;
	public UiLeaderboardLine uiLine2;
	public UiLeaderboardLine uiLine3;

	public GameObject separator;

	public GameObject facebookTitle;
	public GameObject facebookButton;

	public Text titleCountry;

	public Sprite[] heads;
	public Sprite[] flags;

	private List<UiLeaderboardLine> uiLines;

	[HideInInspector]
	public LeaderboardType leaderboard = LeaderboardType.Global;

	private Transform myLineTransform;
	private Transform viewport;

	protected override void ScreenActivation()
	{
		uiLines = new List<UiLeaderboardLine>();
		// The scroll coroutine measures rows in the space of the content's parent, so the viewport
		// must be set before Populate starts scrolling.
		viewport = scrollContent.parent;
		Populate(Singleton<LeaderboardData>.Instance.leaderboard);
		toggleGlobal.isOn = true;
		leaderboard = LeaderboardType.Global;
		titleCountry.text = "COUNTRY";
		SetFacebookVisual(false);
	}

	protected override void ScreenDeactivation()
	{
		Clear();
	}
	private void Update()
	{
		// Only spawned lines are checked, not the three fixed top lines; a line counts as visible
		// while within 3 world units of the scroll view's position.
		for (int i = 0; i < uiLines.Count; i++)
		{
			if (Vector3.Distance(uiLines[i].currentTransform.position, scrollViewTransform.position) < 3.0f)
			{
				uiLines[i].isVisible = true;
			}
			else
			{
				uiLines[i].isVisible = false;
			}
		}
	}
	void ScrollToYourScore()
	{
		// The coroutine is started and stopped by its string name, because Unity's
		// StopCoroutine(string) only stops coroutines started with the string overload.
		StopCoroutine("IE_ScrollToYourScore");
		if (myLineTransform != null)
		{
			StartCoroutine("IE_ScrollToYourScore");
		}
	}
	/// <summary>
	/// Resets the content to the top, waits 0.2 s, and only if the player's row sits below the
	/// bottom marker lifts the content 10 units per frame. Example: a row 25 below the marker moves
	/// to -15, -5, 5 and then 15, and 15 &gt; 11 ends the loop after four steps.
	/// </summary>
	IEnumerator IE_ScrollToYourScore()
	{
		scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, 0, scrollContent.localPosition.z);
		yield return new WaitForSeconds(0.2f);
		if (viewport.InverseTransformPoint(myLineTransform.position).y < viewportBottom.localPosition.y)
		{
			WaitForEndOfFrame wait = new WaitForEndOfFrame();
			// There is no other exit besides the break above. Clear, OnLeaderboardPress and a new
			// ScrollToYourScore call stop the coroutine from outside.
			while (true)
			{
				if ((viewport.InverseTransformPoint(myLineTransform.position).y - viewportBottom.localPosition.y) > 11)
					yield break;

				scrollContent.localPosition = new Vector3(scrollContent.localPosition.x, scrollContent.localPosition.y + 10.0f, scrollContent.localPosition.z);
				yield return wait;
			}
		}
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
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public override void GoBack()
	{
		ExecuteButtonHome();
	}

	/// <summary>
	/// Spawned lines go under scrollContent with a reset local position and scale, and are tracked
	/// in uiLines so that Clear can destroy them.
	/// </summary>
	private UiLeaderboardLine AddLeaderboardLine()
	{
		GameObject go = Instantiate(leaderboardLinePrefab,scrollContent);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		UiLeaderboardLine line = go.GetComponent<UiLeaderboardLine>();
		uiLines.Add(line);
		return line;
	}


	/// <summary>
	/// Records 0 to 2 reuse the fixed top lines; each later record gets a spawned line. Only
	/// spawned lines can be highlighted and set as the scroll target, so a player ranked in the top
	/// three causes no scroll. Example: 5 records fill the three top lines, spawn two lines and
	/// show the separator.
	/// </summary>
	public void Populate(List<LeaderboardData.LeaderboardRecord> records)
	{
		Clear();
		
		for (int i = 0; i < records.Count; i++)
		{
			UiLeaderboardLine lineToEdit = null;

			switch (i)
			{
				case 0:
					{
						lineToEdit = uiLine1;
						break;
					}
				case 1:
					{
						lineToEdit = uiLine2;
						break;
					}
				case 2:
					{
						lineToEdit = uiLine3;
						break;
					}
				default:
					{
						lineToEdit = AddLeaderboardLine();
						if (records[i].yourScore)
						{
							lineToEdit.background.SetActive(true);
							myLineTransform = lineToEdit.transform;
						}
						else
						{
							lineToEdit.background.SetActive(false);
						}
						break;
					}
			}

			// A null picture hides the image rather than leaving the previous sprite on a reused
			// top line.
			if (records[i].profilePicture == null)
			{
				lineToEdit.profilePicture.gameObject.SetActive(false);
			}
			else
			{
				lineToEdit.profilePicture.gameObject.SetActive(true);
				lineToEdit.profilePicture.sprite = records[i].profilePicture;
			}

			if (lineToEdit.name != null)
				lineToEdit.name.text = records[i].name;
			
			if (lineToEdit.rank != null)
				lineToEdit.rank.text = Functions.GetNumberFormat(records[i].rank) + ".";

			lineToEdit.highscore.text = Functions.GetNumberFormat(records[i].score);
			

			// An out-of-range characterID leaves the line's character sprite as it was.
			if (records[i].characterID < heads.Length)
			{
				lineToEdit.character.sprite = heads[records[i].characterID];
			}

			// The first flag whose sprite name contains the lower-cased country code is used. This
			// is a substring match, and with no match or a null code the flag keeps its current
			// sprite.
			for (int j = 0; j < flags.Length; j++)
			{
				if (records[i].countryCode != null)
				{
					if (flags[j].name.Contains(records[i].countryCode.ToLower()))
					{
						lineToEdit.flag.sprite = flags[j];
						break;
					}
				}
			}
		}

		for (int i = 0; i < 3; i++)
		{
			UiLeaderboardLine line = null;
			switch (i)
			{
				case 0:
					{
						line = uiLine1;
						break;
					}
				case 1:
					{
						line = uiLine2;
						break;
					}
				case 2:
					{
						line = uiLine3;
						break;
					}
			}
			// Top lines beyond the record count are hidden. Example: 2 records leave uiLine3
			// inactive.
			line.gameObject.SetActive(i < records.Count);
		}

		separator.SetActive(records.Count > 3);

		ScrollToYourScore();
	}

	public void Clear()
	{
		StopCoroutine("IE_ScrollToYourScore");
		myLineTransform = null;
		if (uiLines != null)
		{
			for (int i = 0; i < uiLines.Count; i++)
			{
				Destroy(uiLines[i].gameObject);
			}
			uiLines.Clear();
		}

	}

	public void ExecuteToggleGlobal()
	{
		Populate(Singleton<LeaderboardData>.Instance.leaderboard);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
		leaderboard = LeaderboardType.Global;
		SetFacebookVisual(false);
		titleCountry.text = "COUNTRY";
	}

	public void ExecuteToggleLocal()
	{
		Populate(Singleton<LeaderboardData>.Instance.leaderboardLocal);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
		leaderboard = LeaderboardType.Local;
		titleCountry.text = "COUNTRY";
		SetFacebookVisual(false);
	}

	/// <summary>
	/// The Facebook login prompt shows only when the friends list is empty and FB reports no login.
	/// The column title also switches from COUNTRY to PHOTO.
	/// </summary>
	public void ExecuteToggleFriends()
	{
		Populate(Singleton<LeaderboardData>.Instance.leaderboardFriend);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
		leaderboard = LeaderboardType.Friends;
		if (Singleton<LeaderboardData>.Instance.leaderboardFriend.Count > 0)
		{
			SetFacebookVisual(false);
		}
		else
		{
			SetFacebookVisual(!FB.IsLoggedIn);
		}
		titleCountry.text = "PHOTO";
	}

	/// <summary>
	/// Cycles Global → Local → Friends → Global, and sets the matching toggle after the list is
	/// repopulated.
	/// </summary>
	public void ExecuteRightArrow()
	{
		switch (leaderboard)
		{
			case LeaderboardType.Global:
				{
					ExecuteToggleLocal();
					toggleLocal.isOn = true;
					break;
				}
			case LeaderboardType.Local:
				{
					ExecuteToggleFriends();
					toggleFriends.isOn = true;
					break;
				}
			case LeaderboardType.Friends:
				{
					ExecuteToggleGlobal();
					toggleGlobal.isOn = true;
					break;
				}
		}
	}

	/// <summary>
	/// Cycles in reverse: Global → Friends → Local → Global.
	/// </summary>
	public void ExecuteLeftArrow()
	{
		switch (leaderboard)
		{
			case LeaderboardType.Friends:
				{
					ExecuteToggleLocal();
					toggleLocal.isOn = true;
					break;
				}
			case LeaderboardType.Global:
				{
					ExecuteToggleFriends();
					toggleFriends.isOn = true;
					break;
				}
			case LeaderboardType.Local:
				{
					ExecuteToggleGlobal();
					toggleGlobal.isOn = true;
					break;
				}
		}
	}

	public void ExecuteFacebookLogin()
	{
		Singleton<FacebookController>.Instance.Login();
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public void SetFacebookVisual(bool show)
	{
		facebookTitle.SetActive(show);
		facebookButton.SetActive(show);
	}

	public void OnLeaderboardPress()
	{
		StopCoroutine("IE_ScrollToYourScore");
	}
}
