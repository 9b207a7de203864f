/*
 * Pause screen shown during a run, with sound and music toggles that show a red strike line when
 * off, the control-scheme highlight and a quest panel. Activation lays out and animates the cards,
 * fills the quest panel from QuestManager, and mutes sound effects. ScreenDeactivation restores
 * them through SetSounds. When no quest is active but one is still locked, Update counts down to
 * its unlock time and refreshes the panel once that time passes. Resume, Back and the debug space
 * key return to the game, and Home ends the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiScreenPause : UiScreen
{
	public GameObject soundRedLine;
	public GameObject musicRedLine;
	public Text soundText;
	public Text musicText;

	public UiPlaceholderGrid grid;

	public CanvasGroup canvasDpad;
	public CanvasGroup canvasSwipe;

	public GameObject questProgressBar;
	public Image questProgress;
	public Text questProgressPercent;
	public Text questCountText;
	public Text questName;

	public Text questTimer;
	public GameObject questCompleted;
	/// <summary>
	/// Set only when no quest is active and a locked quest exists. While it is non-null, Update
	/// runs the countdown.
	/// </summary>
	private Quest waitingForQuest;

	public UiCard[] cards;

	protected override void ScreenActivation()
	{
		SetMusic();
		SetSound();

		grid.Clear(true);
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].BaseInit();
			cards[i].gameObject.SetActive(true);
			cards[i].Show(i * 0.1f);

			grid.Add(cards[i].GetComponent<RectTransform>());
		}
		grid.RepositionAll();

		SetControlsVisual();


		#region Quest
		Singleton<QuestManager>.Instance.CheckAll();
		// The unlocked count is clamped to 0..5 to match the fixed "/5" shown below, so 7 unlocked
		// quests still show 5/5.
		int countUnlocked = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(), 0, 5);
		List<Quest> quests = Singleton<QuestManager>.Instance.GetAllQuests();
		bool noActiveQuest = true;
		waitingForQuest = null;

		questProgressBar.SetActive(true);
		questCompleted.SetActive(false);
		questTimer.text = string.Empty;

		// The first active quest supplies the title and the bar stays shown. With none active, the
		// first locked quest hides the bar and starts the countdown. With no locked quest either,
		// the timer reads "No quests".
		for (int i = 0; i < quests.Count; i++)
		{
			if (quests[i].IsActive)
			{
				noActiveQuest = false;
				questName.text = quests[i].QuestAttributes.title;
				break;
			}
		}

		if (noActiveQuest)
		{
			for (int i = 0; i < quests.Count; i++)
			{
				if (!quests[i].IsUnlocked)
				{
					waitingForQuest = quests[i];

					questProgressBar.SetActive(false);
					questName.text = string.Empty;

					break;
				}
			}

			if (waitingForQuest == null)
			{
				questTimer.text = "No quests";

				questProgressBar.SetActive(false);
				questName.text = string.Empty;
			}
		}

		// GetCurrentProgress is treated as a percentage: 40 gives the label "40%" and a fill of
		// 0.4.
		questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
		questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100f;
		questCountText.text = countUnlocked + "/" + 5;

		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].BaseInit();
			cards[i].Show(0.1f * i);
		}
		#endregion

		// Sound effects stay muted while paused, and ScreenDeactivation calls SetSounds when the
		// screen is left.
		Singleton<AudioManager>.Instance.MuteSounds();
	}

	protected override void ScreenDeactivation()
	{
		Singleton<AudioManager>.Instance.SetSounds();
	}

	private void Update()
	{
		if(waitingForQuest != null)
		{
			// The remaining wait is the quest's unlock time, converted from Unix time, minus the
			// current UTC time.
			TimeSpan timeDifference = Singleton<QuestManager>.Instance.FromUnixTime(waitingForQuest.unlockTime) - DateTime.UtcNow;

			// Whole hours include whole days, so a wait of 1 day 2 hours shows "26H".
			if (timeDifference.TotalSeconds > 0)
			{
				questTimer.text = string.Format("{0:D}H {1:D}M {2:D}S", (int)timeDifference.TotalHours, timeDifference.Minutes, timeDifference.Seconds);
				questProgress.fillAmount = 0f;
			}
			else
			{
				// Clearing the field first makes this refresh run only once, and the panel is then
				// rebuilt as on activation. If no quest is active, questName keeps its current
				// text.
				waitingForQuest = null;
				//Quest has become unlocked
				int countUnlocked = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(), 0, 5);
				questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
				questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100f;
				questCountText.text = countUnlocked + "/" + 5;

				List<Quest> quests = Singleton<QuestManager>.Instance.GetAllQuests();
				questTimer.text = string.Empty;

				questProgressBar.SetActive(true);
				questCompleted.SetActive(false);

				for (int i = 0; i < quests.Count; i++)
				{
					if (quests[i].IsActive)
					{
						questName.text = quests[i].QuestAttributes.title;
						break;
					}
				}
			}
		}
	}

	public override void DebugOnInputKeySpace()
	{
		ExecuteButtonResumeGame();
	}

	public void ExecuteButtonResumeGame()
	{
		// A resume delay of 0.8 seconds is handed to GameMaster before the switch back to the game
		// screen.
		Singleton<GameMaster>.Instance.unPauseGameForTime = 0.8f;
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0, 0);
	}

	public void ExecuteButtonHome()
	{
		// The pause flag is cleared and timeScale is restored to 1 before EndGame is called.
		GameStateManager.isPaused = false;
		Time.timeScale = 1f;

		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
		Singleton<GameMaster>.Instance.EndGame();
	}

	public void ExecuteButtonControls()
	{
		Singleton<GameSettings>.Instance.data.options.dpad = !Singleton<GameSettings>.Instance.data.options.dpad;
		SetControlsVisual();
		Singleton<UiManager>.Instance.screenGame.RefreshControl();
		Analytics.Instance.logControlEvent();

		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void ExecuteButtonSound()
	{
		// Only the stored flag and its label change here. AudioManager is not called, and sounds
		// stay muted until ScreenDeactivation calls SetSounds.
		Singleton<GameSettings>.Instance.data.options.sound = !Singleton<GameSettings>.Instance.data.options.sound;
		SetSound();
	}

	public void ExecuteButtonMusic()
	{
		Singleton<GameSettings>.Instance.data.options.music = !Singleton<GameSettings>.Instance.data.options.music;
		SetMusic();

		Singleton<AudioManager>.Instance.SetMusic();
	}

	private void SetMusic()
	{
		// The red line is shown exactly when music is off.
		musicRedLine.SetActive(!Singleton<GameSettings>.Instance.data.options.music);

		if (Singleton<GameSettings>.Instance.data.options.music)
		{
			musicText.text = "Music: ON";
		}
		else
		{
			musicText.text = "Music: OFF";
		}
	}

	private void SetSound()
	{
		soundRedLine.SetActive(!Singleton<GameSettings>.Instance.data.options.sound);

		if (Singleton<GameSettings>.Instance.data.options.sound)
		{
			soundText.text = "Sounds: ON";
		}
		else
		{
			soundText.text = "Sounds: OFF";
		}
	}

	private void SetControlsVisual()
	{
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
		ExecuteButtonResumeGame();
	}
}
