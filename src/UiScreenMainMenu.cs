/*
 * Drives the main menu. Each activation refreshes the highscore, the characters badge, the
 * equipped character, the quest panel, the cards and the one-time rate prompt. Update then runs
 * two live displays: the countdown to the next quest unlock and the free-loot state of the
 * barracks button. Fields carry state between these steps. waitingForQuest is chosen on activation
 * and cleared by Update when its unlock time passes. isBarracksFree makes the barracks panels
 * switch only on a change. shouldShowCharacterTutorial is set on activation and consumed by the
 * characters button. The other buttons switch screens with a 0.3 s transition and a click sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UiScreenMainMenu : UiScreen
{
	public Text highscoreText;
	public UiPlaceholderGrid placeholderGrid;
	public RectTransform buttonCharacters;
	public RectTransform buttonHighScore;
	public RectTransform buttonBarracks;
	public RectTransform buttonStore;
	public RectTransform buttonQuests;

	public Text rankText;
	public Text bombLeftText;
	public Image rankProgressBar;

	public GameObject characterNotif;
	public Text characterNotifText;

	public GameObject barracksNotif;
	public Text barracksNotifText;

	public Text barracksTimer;
	public GameObject barracksFree;

	public Image characterImage;
	public Text characterDescription;

	public GameObject questProgressBar;
	public Image questProgress;
	public Text questProgressPercent;
	public Text questCountText;
	public Text questName;
	public Text questTimer;

	public TweenScale questTween;
	public GameObject questNotification;
	public GameObject completed;

	public GameObject debugObject;

	public UiCard[] cards;

	public Tween[] tweenForReset;

	private Quest waitingForQuest = null;
	
	private bool isBarracksFree = false;

	private bool shouldShowCharacterTutorial = false;

	/// <summary>
	/// Sets the order of the menu buttons in the grid once, when the component starts.
	/// </summary>
	private void Start()
	{
		placeholderGrid.Clear(true);
		placeholderGrid.Add(buttonHighScore);
		placeholderGrid.Add(buttonCharacters);
		placeholderGrid.Add(buttonBarracks);
		placeholderGrid.Add(buttonStore);
		placeholderGrid.Add(buttonQuests);
		placeholderGrid.RepositionAll();
	}
	protected override void ScreenActivation()
	{
		// Resetting the flag and hiding both barracks panels lets the next Update show them again
		// if loot is free.
		isBarracksFree = false;
		barracksNotif.SetActive(false);
		barracksFree.SetActive(false);
		debugObject.SetActive(Singleton<GameSettings>.Instance.debug);
		RankPreferences rankPreferences = Singleton<RankPreferences>.Instance;
		highscoreText.text = Singleton<GameSettings>.Instance.data.highscore.ToString();
		// Null entries are skipped, so the array may keep empty slots.
		for (int i = 0; i < tweenForReset.Length;i++)
		{
			if (tweenForReset[i] != null)
			{
				tweenForReset[i].ResetTime();
			}
		}

		// Counts characters in the Unlocked state for the badge. The tutorial flag is set when one
		// is not yet notified and affordable in its own currency now.
		shouldShowCharacterTutorial = false;
		int newCharactersToUnlock = 0;
		for (int i = 0; i < Singleton<CharacterPreferences>.Instance.characterSettings.Count; i++)
		{
			CharacterPreferences.StateType type = Singleton<CharacterPreferences>.Instance.State(i);
			if (type == CharacterPreferences.StateType.Unlocked)
			{
				newCharactersToUnlock++;

				CharacterPreferences.CharacterSettings settings = Singleton<CharacterPreferences>.Instance.characterSettings[i];

				if (!Singleton<GameSettings>.Instance.data.characters[i].isNotified)
				{
					if (settings.price.currency == Currency.coins && Singleton<GameSettings>.Instance.data.coins >= settings.price.value)
					{
						shouldShowCharacterTutorial = true;
					}
					if (settings.price.currency == Currency.money && Singleton<GameSettings>.Instance.data.money >= settings.price.value)
					{
						shouldShowCharacterTutorial = true;
					}
				}
			}
		}
		// The hint fires only after the tutorial is done and when arriving from Promotion or
		// Aftermatch.
		if (shouldShowCharacterTutorial && Singleton<TutorialManager>.Instance.state == TutorialManager.State.Done)
		{
			if (Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.Promotion || Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.Aftermatch)
			{
				Singleton<UiManager>.Instance.tutorial.Show(TutorialManager.State.SwitchToCharacters);
			}
		}
		if (newCharactersToUnlock > 0)
		{
			characterNotif.SetActive(true);
			// One character shows "!" and several show the count. Example: 3 Unlocked characters
			// show "3".
			if (newCharactersToUnlock == 1)
			{
				characterNotifText.text = "!";
			}
			else
			{
				characterNotifText.text = newCharactersToUnlock.ToString();
			}
		}
		else
		{
			characterNotif.SetActive(false);
		}

		barracksNotifText.text = "!";

		characterImage.sprite = Singleton<UiManager>.Instance.screenCharacters.characterSprites[Singleton<GameSettings>.Instance.data.characterEquipped];
		characterDescription.text = "Health " + Singleton<CharacterPreferences>.Instance.currentMaxHealth + "X";
		characterImage.SetNativeSize();

		// The Promotion, SwitchToCharacters and BuyCharacter tutorial states all resume at the
		// SwitchToCharacters step each time the menu opens.
		switch (Singleton<TutorialManager>.Instance.state)
		{
			case TutorialManager.State.Promotion:
			case TutorialManager.State.SwitchToCharacters:
			case TutorialManager.State.BuyCharacter:
				Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.SwitchToCharacters);
				break;
		}

		//init quests
		Singleton<QuestManager>.Instance.CheckAll();
		// The unlocked count is clamped to 0..5 for the "n/5" label. Example: 7 reads "5/5".
		int countUnlockedQuests = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(),0, 5);
		List<Quest> quests = Singleton<QuestManager>.Instance.GetAllQuests();
		bool showNextQuestTime = true;
		waitingForQuest = null;
		questProgressBar.SetActive(true);
		questTween.ResetToStart();
		completed.SetActive(false);
		questNotification.gameObject.SetActive(false);
		questTimer.text = string.Empty;
		// An active quest's title wins. Without one, the first quest still locked becomes
		// waitingForQuest with the bar hidden, and Update then shows its countdown. With neither,
		// "No quests" is shown.
		for (int i = 0; i < quests.Count; i++)
		{
			if (quests[i].IsActive)
			{
				showNextQuestTime = false;
				questName.text = quests[i].QuestAttributes.title;
				break;
			}
		}
		if (showNextQuestTime)
		{
			for (int i = 0; i < quests.Count; i++)
			{
				if (quests[i].IsUnlocked == false)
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
		questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
		// The quest tween plays when any active quest is already completed.
		for (int i = 0; i < quests.Count; i++)
		{
			if(quests[i].IsActive && quests[i].IsCompleted)
			{
				questTween.PlayForward();
				break;
			}
		}
		
		// Progress is a percentage mapped to the fill range 0..1. Example: 40 gives 0.4.
		questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100.0f;
		questCountText.text = countUnlockedQuests + "/" + 5;

		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].BaseInit();
			// Cards appear in sequence, 0.1 s apart. Example: card 3 starts at 0.3 s.
			cards[i].Show(i * 0.1f);
		}

		// Moving showed_rate from 2 to 3 before the popup means it is shown on one activation
		// only.
		if (Singleton<GameSettings>.Instance.data.dialogs.showed_rate == 2)
		{
			Singleton<GameSettings>.Instance.data.dialogs.showed_rate = 3;
			Singleton<PopUpManager>.Instance.ShowRateUs();
		}


	}
	protected override void ScreenDeactivation()
	{
	}
	private void Update()
	{
		if (waitingForQuest != null)
		{
			// A positive remaining time shows the countdown with an empty bar. Once the time
			// passes, waitingForQuest is cleared, so the quest panel is rebuilt on that single
			// frame only.
			TimeSpan diffTimeSpan = Singleton<QuestManager>.Instance.FromUnixTime(waitingForQuest.unlockTime) - DateTime.UtcNow;

			if (diffTimeSpan.TotalSeconds > 0)
			{
				// Whole hours include whole days: 1 day 2 h reads "26H".
				// D adds no padding, e.g. "2H 5M 9S".
				questTimer.text = string.Format("{0:D}H {1:D}M {2:D}S", (int)diffTimeSpan.TotalHours, diffTimeSpan.Minutes, diffTimeSpan.Seconds);
				questProgress.fillAmount = 0.0f;
			}
			else
			{
				waitingForQuest = null;
				int countUnlockedQuests = Mathf.Clamp(Singleton<QuestManager>.Instance.GetCountUnlockedQuest(),0, 5);
				questProgressPercent.text = Singleton<QuestManager>.Instance.GetCurrentProgress() + "%";
				questProgress.fillAmount = Singleton<QuestManager>.Instance.GetCurrentProgress() / 100.0f;
				questCountText.text = countUnlockedQuests + "/" + 5;
				List<Quest> quests = Singleton<QuestManager>.Instance.GetAllQuests();
				questTimer.text = string.Empty;
				questProgressBar.SetActive(true);
				completed.SetActive(false);
				for (int i = 0; i < quests.Count; i++)
				{
					if(quests[i].IsActive)
					{
						questName.text = quests[i].QuestAttributes.title;
						break;
					}
				}
			}
		}
		
		// The panels toggle only when free loot changes state. While loot is not free, the
		// remaining-time text is rewritten every frame.
		if (Singleton<LootManager>.Instance.IsFreeLoot()) 
		{
			if (!isBarracksFree)
			{
				isBarracksFree = true;
				barracksTimer.text = string.Empty;
				barracksFree.SetActive(true);
				barracksNotif.SetActive(true);
			}
		}
		else 
		{
			barracksTimer.text = Singleton<LootManager>.Instance.GetRemainingTime();

			if (isBarracksFree)
			{
				isBarracksFree = false;
				barracksFree.SetActive(false);
				barracksNotif.SetActive(false);
			}
		}
		
	}
	protected override void InternetConnectionChanged()
	{
		Debug.Log("InternetConnectionChanged:" + isInternet);
	}

	/// <summary>
	/// The logo fader starts first, and the game starts 0.5 s later, after the 0.3 s screen switch.
	/// </summary>
	public void ExecuteButtonPlay()
	{
		Singleton<UiManager>.Instance.ActivateLogoFader();
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
		Singleton<GameMaster>.Instance.StartGame(0.5f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public void ExecuteButtonDebug()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Debug, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public override void DebugOnInputKeySpace()
	{
		ExecuteButtonPlay();
	}

	public void ExecuteButtonCharacters()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Characters, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
		if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.SwitchToCharacters)
		{
			Singleton<TutorialManager>.Instance.Deactivate(0);
		}
		// Only the first Unlocked character not yet notified is marked per visit. The flag is
		// cleared whether or not it was set.
		if (shouldShowCharacterTutorial)
		{
			Singleton<UiManager>.Instance.tutorial.Hide(true);
			
			for (int i = 0; i < Singleton<CharacterPreferences>.Instance.characterSettings.Count; i++)
			{
				CharacterPreferences.StateType type = Singleton<CharacterPreferences>.Instance.State(i);
				if (type == CharacterPreferences.StateType.Unlocked && !Singleton<GameSettings>.Instance.data.characters[i].isNotified)
				{
					Singleton<GameSettings>.Instance.data.characters[i].isNotified = true;
					break;
				}
			}
		}
		shouldShowCharacterTutorial = false;
	}

	public void ExecuteButtonBarracks()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Storage, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public void ExecuteButtonStore()
	{
		// The store is told to open on its coins tab before the switch activates it.
		Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public void ExecuteButtonQuests() 
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Quests, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public void ExecuteOptions()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Options, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public void ExecuteProfile()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Profile, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public void ExecuteButtonLeaderboard()
	{
		// The leaderboard request runs as a coroutine hosted on this menu component, and the
		// leaderboard screen is opened at once, without waiting for it.
		StartCoroutine(Singleton<DatabaseHandler>.Instance.IE_RequestLeaderboard());
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Leaderboards, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}

	public override void GoBack()
	{
		//quit
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Quit, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click);
	}
}
