/*
 * Offers the rank rewards queued in LootManager.rankRewards, one card per queued reward up to the
 * card count, plus a power-up button with an unlocked counter. Every purchase grants the front
 * reward, rankRewards[0], whichever card was clicked, and then removes it from the queue. Three
 * seconds later the clicked card turns into a chest. It drops out of play if fewer rewards remain
 * than active cards; otherwise it is repriced. Cards cost nothing while LootManager reports free
 * loot, and 5 money otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiScreenStorage : UiScreen
{
    public UiSubPowerUp[] subPowerUps;
    public UiCard powerUpButton;
    public UiPlaceholderGrid grid;
    public Text allPowerUpCardDescription;
    private RankPreferences rankPreferences;
    /// <summary>
    /// Number of cards in play, at most the card count. For example, 7 queued rewards with 3 cards
    /// gives 3. IE_SwitchToChest lowers it.
    /// </summary>
    private int activeCardCount;

    protected override void ScreenActivation()
    {
        rankPreferences = Singleton<RankPreferences>.Instance;
        grid.Clear(true);
        if (Singleton<LootManager>.Instance.rankRewards.Count >= subPowerUps.Length)
        {
            activeCardCount = subPowerUps.Length;
        } else
        {
            activeCardCount = Singleton<LootManager>.Instance.rankRewards.Count;
        }
        for (int index = 0; index < subPowerUps.Length; ++index)
        {
            // Cards past the active count are hidden and left off the grid, so the button takes
            // the slot after the last active card.
            if (index < activeCardCount)
            {
                subPowerUps[index].isBought = false;
                subPowerUps[index].ResetMainTweens();
                subPowerUps[index].isPromotionScreen = false;
                grid.Add(subPowerUps[index].GetComponent<RectTransform>());
                subPowerUps[index].Activate(0f, true);
            } else
            {
                subPowerUps[index].SetVisibility(false);
            }
        }
        // The power-up button is added last, so it sits after the reward cards.
        grid.Add(powerUpButton.GetComponent<RectTransform>());
        grid.RepositionAll();
        SetPriceToAllCards();
        for (int index = 0; index < subPowerUps.Length; ++index)
        {
            if (index < activeCardCount)
                subPowerUps[index].Show(index * 0.1f);
        }
        powerUpButton.BaseInit();
        powerUpButton.Show(0.3f);
        allPowerUpCardDescription.text = string.Format("Unlocked {0} / {1}",
            Singleton<PowerUpManager>.Instance.GetBoughtPowerUpsCount(),
            Singleton<PowerUpManager>.Instance.GetAllPowerUpsCount());
        powerUpButton.gameObject.SetActive(true);
    }

    protected override void ScreenDeactivation()
    {
        for (int index = 0; index < subPowerUps.Length; ++index)
        {
            subPowerUps[index].PairBoxAlpha(GetComponent<CanvasGroup>());
        }
    }

    protected override void InternetConnectionChanged()
    {
        Debug.Log("InternetConnectionChanged:" + isInternet);
    }

    public void ExecuteButtonContinue()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }

    public void ExecuteButtonPowerUps()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.PowerUps, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonContinue();
    }

    public void BuyPowerUp(UiSubPowerUp sub)
    {
        // The queue front is granted. With a queue of 100 coins followed by a power-up, the first
        // purchase pays 100 coins on whichever card was clicked.
        RankPreferences.RewardType rewardType = Singleton<LootManager>.Instance.rankRewards[0].rewardType;
        if (rewardType == RankPreferences.RewardType.PowerUp)
        {
            PowerUp powerUpType = Singleton<LootManager>.Instance.rankRewards[0].powerUpType;
            // The level is read before LevelUp, so the card shows the new level.
            sub.InitPowerUp(powerUpType, Singleton<PowerUpManager>.Instance.GetPowerUpData(powerUpType).index + 1);
            Singleton<PowerUpManager>.Instance.LevelUp(powerUpType);
            if (!sub.isOfflineCurrency)
                Analytics.Instance.logPurchaseEvent("storage_powerup", sub.currency, sub.price);
            else
                Analytics.Instance.logPurchaseEvent("storage_powerup", sub.offlineCurrency, sub.offlinePrice);
        } else
        {
            int rewardAmount = Singleton<LootManager>.Instance.rankRewards[0].rewardAmount;
            sub.InitCurrency(rewardType, rewardAmount);
            if (rewardType == RankPreferences.RewardType.Coins)
            {
                Singleton<GameSettings>.Instance.data.coins += rewardAmount;
                Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
                if (!sub.isOfflineCurrency)
                    Analytics.Instance.logPurchaseEvent("storage_coins", sub.currency, sub.price);
                 else
                     Analytics.Instance.logPurchaseEvent("storage_coins", sub.offlineCurrency, sub.offlinePrice);
            } else
            {
                // Money rewards also count toward SaveOrBuyMoney quests.
                Singleton<GameSettings>.Instance.data.money += rewardAmount;
                Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, rewardAmount);
                Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
                if (!sub.isOfflineCurrency)
                    Analytics.Instance.logPurchaseEvent("storage_money", sub.currency, sub.price);
                else
                    Analytics.Instance.logPurchaseEvent("storage_money", sub.offlineCurrency, sub.offlinePrice);
            }
        }
        // When free loot is available it is consumed here, and the repricing that follows may move
        // the remaining cards from free to 5 money.
        if (Singleton<LootManager>.Instance.IsFreeLoot())
            Singleton<LootManager>.Instance.GetFree();
        SetPriceToAllCards();
        // The reward is removed before the coroutine starts, so the comparison three seconds later
        // sees the shortened queue.
        Singleton<LootManager>.Instance.rankRewards.RemoveAt(0);
        StartCoroutine(IE_SwitchToChest(sub, 1f));
        allPowerUpCardDescription.text = string.Format("Unlocked {0} / {1}",
             Singleton<PowerUpManager>.Instance.GetBoughtPowerUpsCount(),
             Singleton<PowerUpManager>.Instance.GetAllPowerUpsCount());
    }

    public void SetPriceToAllCards()
    {
        // Only the first activeCardCount cards are priced, and bought ones are skipped.
        for (int index = 0; index < activeCardCount; ++index)
        {
            if (!subPowerUps[index].isBought)
            {
                if (Singleton<LootManager>.Instance.IsFreeLoot())
                {
                    subPowerUps[index].SetPrice(Currency.free, 0);
                    subPowerUps[index].Activate(0.0f, false);
                } else
                {
                    subPowerUps[index].SetPrice(Currency.money, 5);
                    subPowerUps[index].Activate(0.0f, false);
                }
            }
        }
    }

    private IEnumerator IE_SwitchToChest(UiSubPowerUp subPowerUp, float enableButtonForTime)
    {
        yield return new WaitForSeconds(3f);
        // With 3 active cards and 2 rewards left, the card becomes a chest and the count drops to
        // 2. With more rewards than active cards, the card is reused: it is marked unbought and
        // repriced, and enableButtonForTime (1 s from BuyPowerUp) is passed to SwitchToChest and
        // Activate.
        if (activeCardCount > Singleton<LootManager>.Instance.rankRewards.Count)
        {
            subPowerUp.SwitchToChest(true, 0f, false);
            --activeCardCount;
        } else
        {
            subPowerUp.SwitchToChest(false, enableButtonForTime, false);
            subPowerUp.isBought = false;
            SetPrice(subPowerUp, enableButtonForTime);
        }
    }

    public void SetPrice(UiSubPowerUp subPowerUp, float enableButtonForTime)
    {
        // Single-card form of SetPriceToAllCards; the delay argument goes to Activate instead of
        // 0.
        if (!subPowerUp.isBought)
        {
            if (Singleton<LootManager>.Instance.IsFreeLoot())
            {
                subPowerUp.SetPrice(Currency.free, 0);
                subPowerUp.Activate(enableButtonForTime, false);
            } else
            {
                subPowerUp.SetPrice(Currency.money, 5);
                subPowerUp.Activate(enableButtonForTime, false);
            }
        }
    }

    public override void GoBack()
    {
        // Back behaves like Continue and returns to the main menu.
        ExecuteButtonContinue();
    }
}
