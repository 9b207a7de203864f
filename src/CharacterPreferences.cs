/*
 * Holds per-character settings from the inspector and works out each character's shop state from
 * saved GameSettings data, whose characters array is read by the same index as characterSettings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterPreferences : Singleton<CharacterPreferences>
{
	public enum StateType
	{
		Equipped,
		Bought,
		Unlocked,
		EarlyAccess,
		NeedPrevious,
		Locked
	}

	[Serializable]
	public class CurrencySettings
	{
		public Currency currency;

		public int value;
	}

	[Serializable]
	public class CharacterSettings
	{
		public int rank;

		public int hearts;

		public int smallSalePercent;

		public int bigSalePercent;

		public int bigSaleCheckpoint;

		public CurrencySettings price;

		public CurrencySettings earlyPrice;
	}

	public List<CharacterSettings> characterSettings = new List<CharacterSettings>();

    /// <summary>
    /// Reads hearts from the entry at the equipped index, so characterEquipped must be a valid
    /// index into characterSettings.
    /// </summary>
    public int currentMaxHealth
    {
        get => characterSettings[Singleton<GameSettings>.Instance.data.characterEquipped].hearts;
    }

    /// <summary>
    /// Checks run in a fixed order and the first match wins: equipped, then bought, then unlocked.
    /// Unlocked needs the player's rank plus one to reach the character's rank and the previous
    /// character to be bought; for example, rank 3 against a required 4 gives Unlocked. If the
    /// previous character is bought but the rank falls short, the result is EarlyAccess. If only
    /// the character two places back is bought, it is NeedPrevious. Index 0 can only be Equipped,
    /// Bought or Locked.
    /// </summary>
    public StateType State(int index)
    {
        if (index == Singleton<GameSettings>.Instance.data.characterEquipped)
        {
            return StateType.Equipped;
        }
        if (Singleton<GameSettings>.Instance.data.characters[index].bought == 1)
        {
            return StateType.Bought;
        }
        if (Singleton<GameSettings>.Instance.data.rank + 1 >= characterSettings[index].rank && index - 1 >= 0 && Singleton<GameSettings>.Instance.data.characters[index - 1].bought == 1)
        {
            return StateType.Unlocked;
        }
        if (index - 1 >= 0 && Singleton<GameSettings>.Instance.data.characters[index - 1].bought == 1)
        {
            return StateType.EarlyAccess;
        }
        if (index - 2 >= 0 && Singleton<GameSettings>.Instance.data.characters[index - 2].bought == 1)
        {
            return StateType.NeedPrevious;
        }
        return StateType.Locked;
    }
}
