/*
 * Tracks rank progress in the save data. currentRank and currentDefusedBombs read and write
 * data.rank and data.defusedBombs, and each Settings entry gives the bombs needed to leave that
 * rank plus its power-up rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankPreferences : Singleton<RankPreferences> {

	public List<Settings> settings = new List<Settings>();

    public int currentRank {
        get {
            return Singleton<GameSettings>.Instance.data.rank;
        }
        private set {
            Singleton<GameSettings>.Instance.data.rank = value;
        }
    }

    public int currentDefusedBombs {
        get {
            return Singleton<GameSettings>.Instance.data.defusedBombs;
        }
        private set {
            Singleton<GameSettings>.Instance.data.defusedBombs = value;
        }
    }

    public int rankCount {
        get {
            return settings.Count;
        }
    }

    /// <summary>
    /// Check if defused bombs is over settings
    /// </summary>
    public void Check(bool debugPromotion = false) {
        // || has the lowest precedence, so debugPromotion promotes even past the last rank.
        // Otherwise, rank 1 needing 10 bombs with 10 defused moves to rank 2 and resets the count;
        // one call promotes at most once.
        if (currentRank < rankCount && currentDefusedBombs >= settings[currentRank].defusedBombs || debugPromotion) {
            currentRank++;
            currentDefusedBombs = 0;
            Analytics.Instance.logRankEvent();
        }
    }

    [System.Serializable]
	public class Settings {
		public int defusedBombs;
		public PowerUpSettings[] powerUps;
	}

    [System.Serializable]
    public class PowerUpSettings {
        public RewardType rewardType;
        public int rewardAmount;
        public PowerUp type;
        public CurrencySettings price;

    }

    [System.Serializable]
    public class CurrencySettings {
        public Currency currency;
        public int value;
    }

    public enum RewardType {
        PowerUp,
        Coins,
        Money
    }
}
