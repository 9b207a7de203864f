/*
 * Holds the player's saved progress as one serializable record. quests is read by the same index
 * as QuestManager's quest list. lastQuestTime holds the Unix seconds that the next quest timer is
 * chained from. stats holds the counters that quest targets are compared against.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
	public SecuredInt coins;

	public SecuredInt money;

	public SecuredInt rank;

	public SecuredInt characterEquipped;

	public SecuredInt defusedBombs;

	public SecuredInt highscore;

	/// <summary>
	/// Read by the same index as CharacterPreferences.characterSettings, which treats bought == 1
	/// as bought.
	/// </summary>
	public SL_Characters[] characters;

	public SL_Options options;

	public SL_PowerUps[] powerups;

	public SL_Dialogs dialogs;

	public List<SL_VisitedFriend> visitedFriends;

	public List<SL_RankReward> rankRewards;

	public int playerID;

	public SecuredInt defusedBombsLuck = 0;

	public SecuredInt usdSpent;

	public SecuredInt convertedMoney;

	public string playerFBID = string.Empty;

	public string playerSecret = string.Empty;

	public string playerName = string.Empty;

	public string country = string.Empty;

	public SL_MiniGames miniGames;

	public SL_Quest[] quests;

	public long lastQuestTime;

	public SL_MainStats stats;

	public TutorialManager.State tutorialState;

	public SecuredInt empCount;

	public SecuredInt flashCount;

	public SecuredInt empSettingsIndex;

	public SecuredInt flashSettingsIndex;

	public SecuredInt empDeathsToReset;

	public SecuredInt flashDeathsToReset;

	public long nextFreeLootTime;

	public bool firstStart = true;
}
