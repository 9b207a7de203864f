/*
 * Picks random collectable amounts from a list of tiered ranges and moves to the next tier after a
 * random number of checkpoints. ResetSettings must run before CheckpointReached, because it draws
 * the first countdown that CheckpointReached decrements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectablePreferences : Singleton<CollectablePreferences>
{
	[Serializable]
	public class Range
	{
		public float min;

		public float max;
	}

	[Serializable]
	public class Settings
	{
		public Range checkpoint;

		public Range coins;

		public Range timeBonus;
	}

	/// <summary>
	/// Counts the checkpoints left in the current tier. When CheckpointReached brings it to zero or
	/// below, the tier advances and a new count is drawn.
	/// </summary>
	private int counter;

	public int currentSettingsIndex { get; private set; }

	public List<Settings> settings = new List<Settings>();

	public void ResetSettings()
	{
		currentSettingsIndex = 0;
		counter = GetCheckpointRandom();
	}

	public void CheckpointReached()
	{
		counter--;
		if (counter <= 0)
		{
			// The index stops at the last entry. From then on, each finished countdown only draws
			// a new one.
			if (currentSettingsIndex + 1 < settings.Count)
			{
				currentSettingsIndex++;
			}
			counter = GetCheckpointRandom();
			Debug.Log("Collectable Settings set:" + currentSettingsIndex);
		}
	}

	public int GetCheckpointRandom()
	{
		// Integer Random.Range excludes its upper bound, hence the +1. Both bounds are truncated
		// first, so a range of 2.9 to 4.9 yields 2, 3 or 4.
		return UnityEngine.Random.Range((int)settings[currentSettingsIndex].checkpoint.min, (int)settings[currentSettingsIndex].checkpoint.max + 1);
	}

	public int GetCoinsRandom()
	{
		int value = UnityEngine.Random.Range((int)settings[currentSettingsIndex].coins.min, (int)settings[currentSettingsIndex].coins.max + 1);
		// The draw is scaled by the power-up value and then rounded; for example, 10 coins with a
		// value of 1.5 gives 15.
		return Mathf.RoundToInt(value * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.MoreMoneyCoins));
	}

	public int GetTimeBonusRandom()
	{
		int value = UnityEngine.Random.Range((int)settings[currentSettingsIndex].timeBonus.min, (int)settings[currentSettingsIndex].timeBonus.max + 1);
		return Mathf.RoundToInt(value * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.MoreTimeCoins));
	}

	[ContextMenu("DebugTestRandom")]
	public void DebugTestRandom()
	{
		Debug.Log("DebugTestRandom index:" + currentSettingsIndex + " range(" + settings[currentSettingsIndex].checkpoint.min + "-" + settings[currentSettingsIndex].checkpoint.max + ") result:" + UnityEngine.Random.Range((int)settings[currentSettingsIndex].checkpoint.min, (int)settings[currentSettingsIndex].checkpoint.max + 1));
	}
}
