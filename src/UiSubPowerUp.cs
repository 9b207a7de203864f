using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reward card of the Promotion and Storage screens: a closed box priced free, in coins, money or
/// video that opens on a bought result to a power-up level or a coins/money amount, handed out by
/// the screen that owns the card. On the PowerUps screen it shows an owned power-up or a question mark.
/// </summary>
public class UiSubPowerUp : UiSub {
    public bool isBought;
    /// <summary>
    /// True on the Promotion screen, false on Storage.
    /// </summary>
    public bool isPromotionScreen;
    public CanvasGroup box;
    public GameObject reward;
    public GameObject questionMark;
    public GameObject chest;
    public Text rewardName;
    public Text rewardValue;

    private CanvasGroup pairedGroup;

    public void InitPowerUp(PowerUp type, int level) {
        rewardName.text = type.ToString();
        rewardValue.text = "LEVEL " + level;
    }

    public void InitCurrency(RankPreferences.RewardType rewardType, int amount) {
        rewardName.text = rewardType.ToString();
        rewardValue.text = "+" + Functions.GetCurrencyFormat(amount);
    }

    /// <summary>
    /// Opens the card on its reward; an open card has no price.
    /// </summary>
    public void SetRewardVisible() {
        Open(true);
    }

    public void SetQuestionMark() {
        Open(false);
    }

    /// <summary>
    /// The price the next Activate shows and ExecuteBuyButton charges.
    /// </summary>
    public void SetPrice(Currency currency, int price) {
        this.currency = currency;
        this.price = price;
    }

    /// <summary>
    /// Closes the card back to its box at full alpha, to be offered again.
    /// </summary>
    public void ResetMainTweens() {
        pairedGroup = null;
        box.alpha = 1f;
        box.gameObject.SetActive(true);
        reward.SetActive(false);
        questionMark.SetActive(false);
        chest.SetActive(false);
    }

    /// <summary>
    /// The box follows the alpha of the screen being left, also when the tutorial holds the card.
    /// </summary>
    public void PairBoxAlpha(CanvasGroup screenGroup) {
        pairedGroup = screenGroup;
    }

    public void SetVisibility(bool visible) {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// true retires the card as an empty chest; false closes it back to its box.
    /// </summary>
    public void SwitchToChest(bool toChest, float enableButtonForTime, bool instant) {
        ResetMainTweens();
        if (toChest) {
            HideAllButtons();
            box.gameObject.SetActive(false);
            chest.SetActive(true);
        }
    }

    protected override void Update() {
        base.Update();
        if (pairedGroup != null) {
            box.alpha = pairedGroup.alpha;
        }
    }

    /// <summary>
    /// Marked bought before the screen hands out the reward, so the screen's re-pricing skips it.
    /// </summary>
    protected override void OnBuyButtonExecution(bool bought) {
        if (bought) {
            isBought = true;
            if (isPromotionScreen) {
                Singleton<UiManager>.Instance.screenPromotion.BuyPowerUp(this);
            } else {
                Singleton<UiManager>.Instance.screenStorage.BuyPowerUp(this);
            }
            SetRewardVisible();
            UpdateCurrency();
        } else {
            Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = currency == Currency.coins ? UiScreenStore.ScreenType.coins : UiScreenStore.ScreenType.money;
            if (currency != Currency.video) {
                Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Store, 0.3f);
            }
        }
    }

    /// <summary>
    /// Shows the reward (known) or the question mark in place of the box and the price.
    /// </summary>
    private void Open(bool known) {
        HideAllButtons();
        box.gameObject.SetActive(false);
        reward.SetActive(known);
        questionMark.SetActive(!known);
        chest.SetActive(false);
    }
}
