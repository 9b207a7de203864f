/*
 * Shows the results after a match: totals from GameMaster, the saved highscore, a staggered row of
 * cards and a coin offer on the fourth card. Continue checks for a rank-up and leads to the
 * promotion screen or to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiScreenAftermatch : UiScreen
{
    public Text coinsText;
    public Text moneyText;
    public Text defusedBombsText;
    public Text highscoreText;
    public TweenScale highscoreTween;
    public UiPlaceholderGrid grid;
    public RectTransform[] cards;
    
    protected override void ScreenActivation()
    {
        coinsText.text = Singleton<GameMaster>.Instance.totalCoins.ToString();
        defusedBombsText.text = Singleton<GameMaster>.Instance.totalDefusedBombs.ToString();
        moneyText.text = Singleton<GameMaster>.Instance.totalMoney.ToString();
        highscoreText.text = "Highscore: " + Singleton<GameSettings>.Instance.data.highscore;
        // Equal totals mean this match set or tied the highscore, so the highlight tween plays;
        // otherwise it is reset in case it ran on an earlier visit.
        if (Singleton<GameMaster>.Instance.totalDefusedBombs == Singleton<GameSettings>.Instance.data.highscore)
        {
            highscoreTween.PlayForward();
        }
        else
        {
            highscoreTween.ResetToStart();
        }

        grid.Clear(true);

        for (int i = 0; i < cards.Length; i++)
        {
            grid.Add(cards[i]);
        }

        grid.RepositionAll();

        // Each card appears 0.1 s after the one before it, so card 3 waits 0.3 s.
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i].gameObject.SetActive(true);
            cards[i].GetComponent<UiCard>().BaseInit();
            cards[i].GetComponent<UiCard>().Show(i * 0.1f);
        }

        CompleteProject.Purchaser purchaser = Singleton<CompleteProject.Purchaser>.Instance;
        // cards[3] must carry a UiStoreCard. Every coin package whose key is a substring of the
        // card's key overwrites its coins offer, so the last match wins.
        for (int i = 0; i < purchaser.coinsList.Count; i++)
        {
            UiStoreCard storeCard = cards[3].GetComponent<UiStoreCard>();
            if (storeCard.key.Contains(purchaser.coinsList[i].key))
            {
                storeCard.InitCoins(purchaser.coinsList[i].money, purchaser.coinsList[i].coins);
            }
        }
    }

    protected override void ScreenDeactivation()
    {
    }

	protected override void InternetConnectionChanged()
	{
		Debug.Log("InternetConnectionChanged:" + isInternet);
	}

    public void ExecuteButtonContinue()
    {
        // The rank index is read before Check, so a rise during Check sends the player to the
        // promotion screen instead of the main menu.
        int  oldRankIndex =  Singleton<RankPreferences>.Instance.currentRank;
        Singleton<RankPreferences>.Instance.Check(false);
         if(oldRankIndex < Singleton<RankPreferences>.Instance.currentRank)
        {
            Singleton<UiManager>.Instance.screenPromotion.questScreen = false;
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Promotion, 0.3f);
        }
        else
        {
          Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        }
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0.0f, 0.0f);
    }

    public void ExecuteButtonStore()
    {
        Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0.0f, 0.0f);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonContinue();
    }

    /// <summary>
    /// Back input does nothing here; the player has to use Continue or Store.
    /// </summary>
    public override void GoBack()
    {
    }
}
