/*
 * Runs the rank-up reward screen. On a fresh entry it plays the medal, title and fireworks
 * sequence, lays the reward cards out on the grid and prices them. When UiManager's oldData flag
 * is set, it rebuilds the grid from the items saved on the previous entry and reshows cards
 * already bought. BuyPowerUp grants the current rank's rewards in list order, indexed by
 * boughtPowerUpCount, then reprices the cards still unbought. Leaving without oldData queues the
 * unbought slots into LootManager.rankRewards. ExecuteButtonContinue picks the next screen from
 * questScreen, the game-end flag and the tutorial state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UiScreenPromotion : UiScreen
{
    public Text rankText;
    public UiCanvasGroupFader continueButtonFader;
    public UiSubPowerUp[] subPowerUps;
    public UiPlaceholderGrid grid;
    public TweenPlayer tplayerMedal;
    public ParticleSystem medalParticle;
    public Transform medal;
    public TweenPlayer title;
    public GameObject fireworks;
    /// <summary>
    /// Number of rewards bought since the last fresh entry; it is also the slot index for the next
    /// reward and its price. It is reset to 0 only in the fresh-entry branch of IE_Activate.
    /// </summary>
    private int boughtPowerUpCount;
    /// <summary>
    /// Cached in ScreenActivation; BuyPowerUp, SetPriceToAllCards and StorePowerUps read it, so
    /// they depend on the screen having been activated first.
    /// </summary>
    private RankPreferences rankPreferences;
    /// <summary>
    /// Snapshot of the grid's items taken at the end of every IE_Activate, used to rebuild the same
    /// layout when the screen is re-entered with oldData set.
    /// </summary>
    private RectTransform[] savedGridItems;
    /// <summary>
    /// When true, both Continue and Back lead to the Quests screen.
    /// </summary>
    public bool questScreen { get; set; }

    protected override void ScreenActivation()
    {
        rankPreferences = Singleton<RankPreferences>.Instance;
        StartCoroutine(IE_Activate());
    }

    private IEnumerator IE_Activate()
    {
        // Hidden at the start so the medal particles appear only 1.5 s into a fresh entry; on the
        // oldData path they are never turned back on.
        medalParticle.gameObject.SetActive(false);
        if (!Singleton<UiManager>.Instance.oldData)
        {
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.RankUp, 0f, 0f);
            // The medal scale is reset to 2.5 before tplayerMedal plays, so every fresh entry
            // starts the tween from the same size.
            medal.localScale = new Vector2(2.5f, 2.5f);
            tplayerMedal.Play();
            title.ResetToStart();
            title.Play();
            // The text first shows the old rank and changes to currentRank + 1 after 0.7 s (0.5 +
            // 0.2). For example, 3 becomes 4.
            rankText.text = Singleton<RankPreferences>.Instance.currentRank.ToString();
            boughtPowerUpCount = 0;
            grid.Clear(true);
            // Every card is marked unbought and flagged as a promotion card before it is added to
            // the grid in array order.
            for (int index = 0; index < subPowerUps.Length; ++index)
            {
                subPowerUps[index].isBought = false;
                subPowerUps[index].isPromotionScreen = true;
                grid.Add(subPowerUps[index].GetComponent<RectTransform>());
            }
            grid.RepositionAll();
            // Slot 0's price goes on every card. The lookup uses settings[currentRank - 1], so
            // currentRank must be at least 1.
            SetPriceToAllCards(boughtPowerUpCount, true);
            // Continue stays hidden until the reveal finds no free card, or until BuyPowerUp shows
            // it after a purchase.
            continueButtonFader.Hide(true);
            fireworks.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Fireworks, 0f, 0f);
            yield return new WaitForSeconds(0.2f);
            rankText.text = (Singleton<RankPreferences>.Instance.currentRank + 1).ToString();
            yield return new WaitForSeconds(1f);
            medalParticle.gameObject.SetActive(true);
            // The reveal is staggered by 0.1 s per card. For example, index 2 appears after 0.2 s.
            for (int i = 0; i < subPowerUps.Length; ++i)
                subPowerUps[i].Show(i * 0.1f);
            // When any card is priced free, the Continue button stays hidden here and only a
            // purchase brings it up.
            bool oneFree = false;
            for (int j = 0; j < subPowerUps.Length; ++j)
                if (subPowerUps[j].currency == Currency.free)
                {
                    oneFree = true;
                    break;
                }

            if (!oneFree)
                continueButtonFader.Show(false);
            // The promotion tutorial step starts only when the tutorial is at its DefuseBomb step.
            if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.DefuseBomb)
                Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.Promotion);
        } else
        {
            // The flag is consumed here, so the next entry runs the full sequence again.
            Singleton<UiManager>.Instance.oldData = false;
            grid.Clear(true);
            // savedGridItems is null if no earlier entry finished; the grid then stays empty apart
            // from the repositioning.
            if (savedGridItems != null)
            {
                for (int index = 0; index < savedGridItems.Length; ++index)
                    grid.Add(savedGridItems[index]);
                for (int index = 0; index < subPowerUps.Length; ++index)
                {
                    // Cards bought before leaving get their reward face back through
                    // SetRewardVisible.
                    subPowerUps[index].BaseInit();
                    subPowerUps[index].Show(index * 0.1f);
                    if (subPowerUps[index].isBought)
                        subPowerUps[index].SetRewardVisible();
                }
            }
            grid.RepositionAll();
        }
        // The items are copied into a new array, so the saved order does not follow later changes
        // to the grid's own collection.
        savedGridItems = new RectTransform[grid.GetRTItems().Count];
        grid.GetRTItems().CopyTo(savedGridItems);
    }

    protected override void ScreenDeactivation()
    {
        // Whatever is still unbought is queued for the storage screen when this screen is left,
        // except for a trip to the Store (oldData), which comes back to the same cards.
        if (!Singleton<UiManager>.Instance.oldData)
            StorePowerUps();
        for (int index = 0; index < subPowerUps.Length; ++index)
        {
            subPowerUps[index].PairBoxAlpha(GetComponent<CanvasGroup>());
        }
        // Fireworks are switched off on exit; only a fresh entry turns them on again.
        fireworks.SetActive(false);
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public void ExecuteButtonContinue()
    {
        // The checks run in priority order: quest screen, then game over to the main menu, then
        // the promotion tutorial step, and otherwise HQ. The click sound plays in every case.
        if (questScreen)
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Quests, 0.3f);
        else if (Singleton<GameMaster>.Instance.isGameEnded)
        {
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        }
        else if (Singleton<TutorialManager>.Instance.state == TutorialManager.State.Promotion)
        {
            // At the tutorial step, the tutorial is closed before switching to Game and starting
            // the next game.
            Singleton<TutorialManager>.Instance.Deactivate();
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Game, 0.3f);
            Singleton<GameMaster>.Instance.NextGame();
        }
        else
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.HQ, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonContinue();
    }

    public void BuyPowerUp(UiSubPowerUp sub)
    {
        // The reward does not depend on which card was clicked. It is the current rank's entry at
        // boughtPowerUpCount, drawn onto the clicked card; the second purchase, for example, reads
        // powerUps[1].
        RankPreferences.RewardType rewardType = rankPreferences.settings[rankPreferences.currentRank - 1].powerUps[boughtPowerUpCount].rewardType;
        if (rewardType == RankPreferences.RewardType.PowerUp)
        {
            PowerUp type = rankPreferences.settings[rankPreferences.currentRank - 1].powerUps[boughtPowerUpCount].type;
            // The level is read before LevelUp, so the card shows the new level. For example,
            // index 2 is displayed as 3.
            sub.InitPowerUp(type, Singleton<PowerUpManager>.Instance.GetPowerUpData(type).index + 1);
            Singleton<PowerUpManager>.Instance.LevelUp(type);
            // Analytics records the clicked card's price in whichever currency pair that card
            // uses.
            if (!sub.isOfflineCurrency)
                Analytics.Instance.logPurchaseEvent("promotion_powerup", sub.currency, sub.price);
            else
                Analytics.Instance.logPurchaseEvent("promotion_powerup", sub.offlineCurrency, sub.offlinePrice);
        } else
        {
            int rewardAmount = rankPreferences.settings[rankPreferences.currentRank - 1].powerUps[boughtPowerUpCount].rewardAmount;
            sub.InitCurrency(rewardType, rewardAmount);
            if (rewardType == RankPreferences.RewardType.Coins)
            {
                Singleton<GameSettings>.Instance.data.coins += rewardAmount;
                Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
                if (!sub.isOfflineCurrency)
                    Analytics.Instance.logPurchaseEvent("promotion_coins", sub.currency, sub.price);
                else
                    Analytics.Instance.logPurchaseEvent("promotion_coins", sub.offlineCurrency, sub.offlinePrice);
            } else
            {
                // A reward that is neither a power-up nor coins is paid as money and also counts
                // toward SaveOrBuyMoney quests.
                Singleton<GameSettings>.Instance.data.money += rewardAmount;
                Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, rewardAmount);
                Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
                if (!sub.isOfflineCurrency)
                    Analytics.Instance.logPurchaseEvent("promotion_money", sub.currency, sub.price);
                else
                    Analytics.Instance.logPurchaseEvent("promotion_money", sub.offlineCurrency, sub.offlinePrice);
            }
        }
        ++boughtPowerUpCount;
        // The guard keeps the price lookup below the card count. With 3 cards, the third purchase
        // makes the count 3 and skips repricing.
        if (boughtPowerUpCount < subPowerUps.Length)
            SetPriceToAllCards(boughtPowerUpCount, false);
        // Any purchase reveals Continue, including one taken on a free card.
        continueButtonFader.Show(false);
    }

    public void SetPriceToAllCards(int priceIndex, bool hideCards)
    {
        // Every unbought card gets the same slot price. After one purchase, priceIndex 1 prices
        // all remaining cards.
        RankPreferences.CurrencySettings price = rankPreferences.settings[rankPreferences.currentRank - 1].powerUps[priceIndex].price;
        for (int index = 0; index < subPowerUps.Length; ++index)
        {
            // Bought cards are skipped, so they keep their reward face.
            if (!subPowerUps[index].isBought)
            {
                subPowerUps[index].SetPrice(price.currency, price.value);
                subPowerUps[index].ResetMainTweens();
                subPowerUps[index].Activate(0.0f, hideCards);
            }
        }
    }

    public void StorePowerUps()
    {
        // Queues the slots from boughtPowerUpCount to the last card. With 3 cards and 1 bought,
        // slots 1 and 2 are appended. Only the type, reward type and amount are carried over, not
        // the price.
        for (int i = boughtPowerUpCount; i < subPowerUps.Length; ++i)
        {
            PowerUp type = rankPreferences.settings[rankPreferences.currentRank - 1].powerUps[i].type;
            SL_RankReward item = new SL_RankReward();
            item.powerUpType = type;
            item.rewardType = rankPreferences.settings[rankPreferences.currentRank - 1].powerUps[i].rewardType;
            item.rewardAmount = rankPreferences.settings[rankPreferences.currentRank - 1].powerUps[i].rewardAmount;
            Singleton<LootManager>.Instance.rankRewards.Add(item);
            Debug.Log("Store rank reward type" + type);
        }
    }

    public override void GoBack()
    {
        // Back is ignored unless the screen was opened from the quests flow.
        if (questScreen)
        {
            Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Quests, 0.3f);
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
        }
    }
}
