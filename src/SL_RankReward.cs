using System;

/// <summary>
/// A rank reward stored for the barracks: a power-up level, or an amount of coins or money.
/// </summary>
[Serializable]
public struct SL_RankReward {
    public PowerUp powerUpType;
    public RankPreferences.RewardType rewardType;
    public SecuredInt rewardAmount;
}
