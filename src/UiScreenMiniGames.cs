/*
 * Runs the mini-game overlay shown over a bomb. Activation shows the hint for the current mini
 * game type and blocks input for a 4 s intro, which a touch can cut short. Update then starts the
 * mini game and lets input through. Succeed credits the rewards of the active type's settings and
 * lists them. ExecuteButtonCollect then defuses the bomb, for longer the more rewards there are,
 * and closes the mini game. shouldStartGame makes the intro start the mini game at most once per
 * activation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiScreenMiniGames : UiScreen {
	public UiMiniGameFuses miniGameFuses;
	public UiMiniGameCodeLock miniGameCodeLock;
	public UiPlaceholderGrid placeholderGrid;
	public GameObject collectButton;

	public TweenAlpha descriptionFader;
	public TweenAlpha rewardFader;

	public GameObject containerHint;
	public GameObject containerReward;
	
	public Text hintCodeLockText;
	public GameObject hintCodeLock;
	public GameObject hintFuses;

	public UiReward[] rewards;

	public CanvasGroup canvasGroup;

	float hideDescriptionForTime;
	bool shouldStartGame;

	protected override void ScreenActivation()
	{
		// The intro length in seconds. Update counts it down in unscaled time, so it runs even
		// when the time scale is zero.
		hideDescriptionForTime = 4.0f;
		canvasGroup.blocksRaycasts = false;
		shouldStartGame = true;
		containerHint.SetActive(true);
		containerReward.SetActive(false);
		collectButton.SetActive(false);
		descriptionFader.ResetToStart();
		descriptionFader.gameObject.SetActive(true);
		descriptionFader.GetComponent<CanvasGroup>().blocksRaycasts = true;
		rewardFader.gameObject.SetActive(false);
		miniGameFuses.gameObject.SetActive(false);
		miniGameCodeLock.gameObject.SetActive(false);
		hintFuses.SetActive(false);
		hintCodeLock.SetActive(false);

		switch (Singleton<MiniGameManager>.Instance.currentMiniGame.minigameType)
		{
			case MiniGameType.Fuses:
				hintFuses.SetActive(true);
				miniGameFuses.gameObject.SetActive(true);
				break;
			case MiniGameType.CodeLock:
				hintCodeLock.SetActive(true);
				// The hint shows the code held by the current mini game's own UiMiniGameCodeLock
				// component.
				hintCodeLockText.text = Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<UiMiniGameCodeLock>().code.ToString();
				miniGameCodeLock.gameObject.SetActive(true);
				break;
		}

		// The mini game's alpha tween is set to its end state here, reset to its start when the
		// intro ends, and played forward on success.
		Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<TweenAlpha>().ResetToEnd();
	}


	protected override void ScreenDeactivation()
	{
	}

	private void Update()
	{
		if (hideDescriptionForTime > 0.0f)
		{
			hideDescriptionForTime -= Time.unscaledDeltaTime;
			if (hideDescriptionForTime <= 0.0f)
			{
				// After Succeed has cleared shouldStartGame, a finishing countdown only re-enables
				// input and does not start the game a second time.
				if (shouldStartGame)
				{
					descriptionFader.GetComponent<CanvasGroup>().blocksRaycasts = false;
					descriptionFader.PlayForward();
					Singleton<MiniGameManager>.Instance.currentMiniGame.Activate();
					shouldStartGame = false;
					Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<TweenAlpha>().ResetToStart();
				}
				canvasGroup.blocksRaycasts = true;
			}
		}

		// A touch during the intro sets the timer to a tiny value, so the normal end-of-intro path
		// above runs on the next frame.
		if (shouldStartGame && hideDescriptionForTime > 0.0f && Input.touchCount > 0)
		{
			hideDescriptionForTime = 0.001f;
		}
	}

	protected override void InternetConnectionChanged()
	{
		Debug.Log("InternetConnectionChanged:" + isInternet);
	}

	public void Succeed() 
	{
		Singleton<MiniGameManager>.Instance.currentBomb.StopBeepSound();
		descriptionFader.gameObject.SetActive(false);
		rewardFader.gameObject.SetActive(true);
		collectButton.SetActive(true);
		rewardFader.PlayForward();
		canvasGroup.blocksRaycasts = true;
		shouldStartGame = false;

		containerHint.SetActive(false);
		containerReward.SetActive(true);

		placeholderGrid.Clear(true);

		MiniGame.Reward[] rewards = GetMiniGameReward();

		// The reward entry at index i uses UI slot this.rewards[i]. Coins and money are credited
		// at once, and a time reward suspends every bomb and the gate timer by its value. Only
		// recognised types are shown and placed in the grid.
		for (int i = 0; i < rewards.Length; i++)
		{
			this.rewards[i].gameObject.SetActive(false);

			if (rewards[i].type == MiniGame.RewardType.Coins)
			{
				Singleton<GameMaster>.Instance.AddCoin(rewards[i].value);
				this.rewards[i].gameObject.SetActive(true);
				this.rewards[i].Init(UiReward.RewardType.Coins,rewards[i].value);
				placeholderGrid.Add(this.rewards[i].GetComponent<RectTransform>());
			}
			else if (rewards[i].type == MiniGame.RewardType.Money)
			{
				Singleton<GameMaster>.Instance.AddMoney(rewards[i].value);
				this.rewards[i].gameObject.SetActive(true);
				this.rewards[i].Init(UiReward.RewardType.Money,rewards[i].value);
				placeholderGrid.Add(this.rewards[i].GetComponent<RectTransform>());
			}
			else if (rewards[i].type == MiniGame.RewardType.Time)
			{
				this.rewards[i].gameObject.SetActive(true);
				this.rewards[i].Init(UiReward.RewardType.Time, rewards[i].value);
				placeholderGrid.Add(this.rewards[i].GetComponent<RectTransform>());
				foreach (BaseBomb bomb in Singleton<BombManager>.Instance.bombList)
				{
					bomb.Suspend(rewards[i].value);
				}
				Singleton<GameMaster>.Instance.SuspendGateTimer(rewards[i].value);
			}
		}
		placeholderGrid.RepositionAll();
		Singleton<MiniGameManager>.Instance.currentMiniGame.GetComponent<TweenAlpha>().PlayForward();
	}

	public void End()
	{
	}

	public void DebugActivate()
	{
		ScreenActivation();
	}

	public override void DebugOnInputKeySpace() 
	{
	}

	public void ExecuteButtonCollect()
	{
		bool time = false, money = false, coins = false;

		MiniGame.Reward[] rewards = GetMiniGameReward();
		float duration = 0.5f;
		// Defuse time is 0.5 s plus 0.5 s per recognised reward. Example: coins and time give 1.5
		// s.
		for (int i = 0; i < rewards.Length; i++)
		{
			if (rewards[i].type == MiniGame.RewardType.Coins)
			{
				coins = true;
				duration += 0.5f;
			}
			else if (rewards[i].type == MiniGame.RewardType.Money)
			{
				money = true;
				duration += 0.5f;
			}
			else if (rewards[i].type == MiniGame.RewardType.Time)
			{
				time = true;
				duration += 0.5f;
			}
		}

		Singleton<MiniGameManager>.Instance.currentBomb.Defuse(duration);
		Singleton<MiniGameManager>.Instance.currentBomb.GetComponent<BombBonus>().ShowReward(coins,money,time);
		Singleton<GameMaster>.Instance.DeactiveMiniGame();
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Claim);
	}

	/// <summary>
	/// Rewards come from this screen's own mini game component matching the current type. Any other
	/// type returns null.
	/// </summary>
	MiniGame.Reward[] GetMiniGameReward() {
	
		switch (Singleton<MiniGameManager>.Instance.currentMiniGame.minigameType)
		{
			case MiniGameType.Fuses:
				return miniGameFuses.settings.rewards;
			case MiniGameType.CodeLock:
				return miniGameCodeLock.settings.rewards;
		}
		return null;
	}

	public override void GoBack()
	{
	}

}
