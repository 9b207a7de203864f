using System;
using UnityEngine;

/// <summary>
/// Reward card of the Promotion, Storage and PowerUps screens: a power-up level or a coins/money amount.
/// </summary>
public class UiSubPowerUp : UiSub {
    public bool isBought;
    /// <summary>
    /// True on the Promotion screen, false on Storage.
    /// </summary>
    public bool isPromotionScreen;

    public void InitPowerUp(PowerUp type, int level) { throw new NotImplementedException(); }
    public void InitCurrency(RankPreferences.RewardType rewardType, int amount) { throw new NotImplementedException(); }
    public void SetRewardVisible() { throw new NotImplementedException(); }
    public void SetQuestionMark() { throw new NotImplementedException(); }
    public void SetPrice(Currency currency, int price) { throw new NotImplementedException(); }
    public void ResetMainTweens() { throw new NotImplementedException(); }
    public void PairBoxAlpha(CanvasGroup screenGroup) { throw new NotImplementedException(); }
    public void SetVisibility(bool visible) { throw new NotImplementedException(); }
    public void SwitchToChest(bool toChest, float enableButtonForTime, bool instant) { throw new NotImplementedException(); }
    protected override void OnBuyButtonExecution(bool bought) { throw new NotImplementedException(); }
}
