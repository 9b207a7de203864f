/*
 * Runs a chain of quests built from questAtts. Init must run before any other method: it builds
 * the Quest objects and then either starts fresh or restores flags and unlock times from
 * GameSettings data. Gameplay code feeds counters into shared stats through SetValue and
 * IncreaseValue, and CheckAll marks an active quest completed once its counter reaches the target.
 * A completed quest stays active until Claim pays its reward and SetNextQuest moves on. unlockTime
 * has three meanings: -1 marks a quest waiting for a timer, a positive value is the Unix second
 * when Update frees the quest, and 0 means no wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : Singleton<QuestManager>
{
	/// <summary>
	/// Built by Init in questAtts order. Each position matches the slot with the same index in the
	/// saved data.quests.
	/// </summary>
	public List<Quest> quests;

	public int questCount;

	private GameSettings gamesettings;

	public List<QuestAttributes> questAtts = new List<QuestAttributes>();

	private void Start()
	{
	}

	/// <summary>
	/// Quest objects are rebuilt from questAtts on every call; only their flags and unlock times
	/// come from the save data.
	/// </summary>
	public void Init(bool firstStart)
	{
		gamesettings = Singleton<GameSettings>.Instance;
		quests = new List<Quest>();
		foreach (QuestAttributes questAtt in questAtts)
		{
			quests.Add(new Quest(questAtt));
		}
		if (firstStart)
		{
			// A new save gets one slot per quest. Up to the first five quests get unlockTime 0 so
			// they need no timer, and quest 0 starts active, which requires at least one quest.
			gamesettings.data.quests = new SL_Quest[questAtts.Count];
			for (int i = 0; i < 5; i++)
			{
				if (i < quests.Count)
				{
					quests[i].unlockTime = 0L;
				}
			}
			quests[0].IsActive = true;
		}
		else
		{
			// On load, the saved array is resized to the current quest count before LoadData reads
			// it by index. Added quests get default slots, and extra slots are dropped from the
			// end.
			QuestsResizeCheck();
			LoadData();
		}
	}

	public void Update()
	{
		// A quest freed here becomes active only if no quest is active yet. The flag is raised
		// after the first activation, so at most one quest is activated per call.
		bool anyActive = false;
		foreach (Quest quest in quests)
		{
			if (quest.IsActive)
			{
				anyActive = true;
				break;
			}
		}
		foreach (Quest quest in quests)
		{
			if (quest.unlockTime <= 0)
			{
				continue;
			}
			TimeSpan timeSpan = DateTime.UtcNow - FromUnixTime(quest.unlockTime);
			// Elapsed time must be strictly positive, so a quest whose unlock moment is exactly
			// now waits for a later call.
			if (!(timeSpan.TotalSeconds <= 0.0))
			{
				quest.unlockTime = 0L;
				if (!anyActive)
				{
					quest.IsActive = true;
					anyActive = true;
				}
				Debug.Log("quest unlocked!");
			}
		}
	}

	/// <summary>
	/// Walks the quests from last to first, so the reminder for a new quest comes from the
	/// highest-indexed quest still waiting. reminderScheduled keeps it to one reminder.
	/// </summary>
	public void SetNotifications()
	{
		bool reminderScheduled = false;
		for (int i = quests.Count - 1; i >= 0; i--)
		{
			if (quests[i].IsCompleted && quests[i].IsActive)
			{
				// Builds the reward list from the nonzero parts, joined by "and"; for example, 1
				// bomb, 50 coins and 0 money gives " 1 bomb and 50 coins".
				string rewardText = string.Empty;
				int rewardCount = 0;
				if (quests[i].QuestAttributes.rewardBombs > 0)
				{
					if (quests[i].QuestAttributes.rewardBombs == 1)
					{
						rewardText = rewardText + " " + quests[i].QuestAttributes.rewardBombs + " bomb";
						rewardCount++;
					}
					else
					{
						rewardText = rewardText + " " + quests[i].QuestAttributes.rewardBombs + " bombs";
						rewardCount++;
					}
				}
				if (quests[i].QuestAttributes.rewardCoins > 0)
				{
					if (rewardCount > 0)
					{
						rewardText += " and";
					}
					rewardText = rewardText + " " + quests[i].QuestAttributes.rewardCoins + " coins";
					rewardCount++;
				}
				if (quests[i].QuestAttributes.rewardMoney > 0)
				{
					if (rewardCount > 0)
					{
						rewardText += " and";
					}
					rewardText = rewardText + " " + quests[i].QuestAttributes.rewardMoney + " money";
				}
				Debug.Log("You have unclaimed quest rewards. Grab your" + rewardText + " now.");
				Notifications.ScheduleLocalNotificationAndroid(Notifications.NotificationUID(), 30L, "Bomb Hunters", "You have unclaimed quest rewards. Grab your" + rewardText + " now.", new Color32(1, 1, 1, 1), true, true, true, string.Empty);
			}
			// reminderScheduled is set only when some time is still left, so a quest whose unlock
			// moment has already passed does not use up the single reminder.
			if (quests[i].unlockTime > 0 && !reminderScheduled)
			{
				TimeSpan timeSpan = FromUnixTime(quests[i].unlockTime) - DateTime.UtcNow;
				if (timeSpan.TotalMinutes > 0.0)
				{
					reminderScheduled = true;
					Debug.Log("New quest available: \"" + quests[i].QuestAttributes.title + "\".");
					// The cast drops fractional minutes, so 90.8 minutes left is passed as 90.
					Notifications.ScheduleLocalNotificationAndroid(Notifications.NotificationUID(), (long)timeSpan.TotalMinutes, "Bomb Hunters", "New quest available: \"" + quests[i].QuestAttributes.title + "\".", new Color32(1, 1, 1, 1), true, true, true, string.Empty);
				}
			}
		}
	}

	public int GetCurrentProgress()
	{
		foreach (Quest quest in quests)
		{
			if (quest.IsActive)
			{
				// Only the first active quest counts. Its stat over its target is turned into a
				// percentage (for example, 30 of 40 gives 75) and capped at 100. With no active
				// quest the result is 0.
				int progress = (int)((float)GetValue(quest.GetType()) / quest.QuestAttributes.target * 100f);
				if (progress > 100)
				{
					return 100;
				}
				return progress;
			}
		}
		return 0;
	}

	public int GetCountUnlockedQuest()
	{
		int count = 0;
		foreach (Quest quest in quests)
		{
			// Counts unlocked quests that are not yet completed, plus completed quests that are
			// still active, which are the ones waiting for Claim.
			if ((!quest.IsCompleted && quest.IsUnlocked) || (quest.IsCompleted && quest.IsUnlocked && quest.IsActive))
			{
				count++;
			}
		}
		return count;
	}

	public void SkipQuest()
	{
		// Marks the first active unfinished quest completed without paying its reward, then calls
		// SetNextQuest. Nothing is saved here.
		foreach (Quest quest in quests)
		{
			if (quest.IsActive && !quest.IsCompleted)
			{
				quest.IsActive = false;
				quest.IsCompleted = true;
				SetNextQuest();
				break;
			}
		}
	}

	public List<Quest> GetAllQuests()
	{
		return quests;
	}

	/// <summary>
	/// Writes by matching index, so data.quests must have at least quests.Count slots; Init sets
	/// that up.
	/// </summary>
	public void SaveData()
	{
		for (int i = 0; i < quests.Count; i++)
		{
			gamesettings.data.quests[i].isCompleted = quests[i].IsCompleted;
			gamesettings.data.quests[i].isDone = quests[i].IsDone;
			gamesettings.data.quests[i].isActive = quests[i].IsActive;
			gamesettings.data.quests[i].unlockTime = quests[i].unlockTime;
		}
	}

	/// <summary>
	/// Reads by matching index. Init runs QuestsResizeCheck first, so the array length equals
	/// quests.Count.
	/// </summary>
	private void LoadData()
	{
		for (int i = 0; i < quests.Count; i++)
		{
			quests[i].IsCompleted = gamesettings.data.quests[i].isCompleted;
			quests[i].IsDone = gamesettings.data.quests[i].isDone;
			quests[i].IsActive = gamesettings.data.quests[i].isActive;
			quests[i].unlockTime = gamesettings.data.quests[i].unlockTime;
		}
	}

	private void QuestsResizeCheck()
	{
		if (gamesettings.data.quests.Length != quests.Count)
		{
			SL_Quest[] oldQuests = gamesettings.data.quests;
			// Array.Resize keeps existing slots up to the new length. When the array shrinks, the
			// loop start is past the count, so nothing is filled.
			Array.Resize(ref gamesettings.data.quests, this.quests.Count);
			for (int i = oldQuests.Length; i < this.quests.Count; i++)
			{
				gamesettings.data.quests[i] = default(SL_Quest);
			}
		}
	}

	/// <summary>
	/// Pays out only the first quest that is both completed and active, which is the state
	/// AfterSuccessfulQuest leaves a finished quest in.
	/// </summary>
	public void Claim()
	{
		foreach (Quest quest in quests)
		{
			if (quest.IsCompleted && quest.IsActive)
			{
				QuestAttributes questAttributes = quest.QuestAttributes;
				gamesettings.data.defusedBombs += questAttributes.rewardBombs;
				gamesettings.data.coins += questAttributes.rewardCoins;
				Singleton<UiManager>.Instance.menuBar.UpdateCoins(false);
				gamesettings.data.money += questAttributes.rewardMoney;
				Singleton<UiManager>.Instance.menuBar.UpdateMoney(false);
				quest.IsCompleted = true;
				quest.IsActive = false;
				// Quest flags are copied and everything is saved before SetNextQuest runs, so the
				// next quest's activation and timer reach storage on a later save.
				SaveData();
				gamesettings.SaveAll();
				Analytics.Instance.logQuestEvent(quest.QuestAttributes.description);
				SetNextQuest();
				// A showed_notification value of -1 is moved to 0 after a claim; any other value
				// is left alone.
				if (gamesettings.data.dialogs.showed_notification == -1)
				{
					gamesettings.data.dialogs.showed_notification = 0;
				}
				break;
			}
		}
	}

	/// <summary>
	/// IsActive stays set, so the quest counts as finished but unclaimed until Claim.
	/// </summary>
	private void AfterSuccessfulQuest(Quest quest)
	{
		quest.IsCompleted = true;
		quest.IsDone = true;
		Singleton<SocialManager>.Instance.CheckCompletedAchievements();
	}

	/// <summary>
	/// Returns a new list, which is empty when no quest has the given type.
	/// </summary>
	private List<Quest> GetQuests(Quest.Type type)
	{
		List<Quest> matching = new List<Quest>();
		foreach (Quest quest in quests)
		{
			if (quest != null && quest.GetType() == type)
			{
				matching.Add(quest);
			}
		}
		return matching;
	}

	/// <summary>
	/// Starts the unlock timer for one locked quest, activates one free quest only if none is active,
	/// and clears progress stats. Always returns null.
	/// </summary>
	public Quest SetNextQuest()
	{
		// The timer is assigned before the activation loop, so the quest that receives it has a
		// nonzero unlockTime and is skipped there.
		SetNextUnlockTime();
		bool allCompleted = true;
		bool anyActive = false;
		foreach (Quest quest in quests)
		{
			if (quest.IsActive)
			{
				anyActive = true;
				break;
			}
		}
		foreach (Quest quest in quests)
		{
			if (!quest.IsCompleted && !quest.IsActive && !anyActive && quest.unlockTime == 0L)
			{
				quest.IsActive = true;
				anyActive = true;
			}
			if (!quest.IsCompleted)
			{
				allCompleted = false;
			}
			// SetValue changes a stat only for an active unfinished quest of that type. This call
			// therefore zeroes the counter of the quest just activated and of any quest still
			// running.
			SetValue(quest.GetType(), 0);
		}
		// When every quest is completed, the quests from index 5 onward are reopened, and quest 5
		// is made active with its counter cleared, so that tail of the list repeats. This needs at
		// least six quests.
		if (allCompleted)
		{
			Debug.Log("konec");
			quests[5].IsActive = true;
			for (int i = 5; i < quests.Count; i++)
			{
				quests[i].IsCompleted = false;
			}
			SetValue(quests[5].GetType(), 0);
		}
		return null;
	}

	/// <summary>
	/// Gives at most one waiting quest (unlockTime -1) a timer, 120 minutes after the later of now
	/// and lastQuestTime, and moves lastQuestTime to that moment. For example, if lastQuestTime is
	/// 30 minutes ahead, the unlock is 150 minutes away; if it is in the past or 0, the unlock is
	/// 120 minutes away.
	/// </summary>
	public void SetNextUnlockTime()
	{
		foreach (Quest quest in quests)
		{
			if (!quest.IsCompleted && !quest.IsActive && quest.unlockTime == -1)
			{
				DateTime utcNow = DateTime.UtcNow;
				if (gamesettings.data.lastQuestTime > 0)
				{
					DateTime dateTime = FromUnixTime(gamesettings.data.lastQuestTime);
					TimeSpan timeSpan = DateTime.UtcNow - dateTime;
					if (timeSpan.TotalSeconds > 0.0)
					{
						utcNow = utcNow.AddMinutes(120.0);
						quest.unlockTime = ToUnixTime(utcNow);
						gamesettings.data.lastQuestTime = ToUnixTime(utcNow);
					}
					else
					{
						dateTime = dateTime.AddMinutes(120.0);
						quest.unlockTime = ToUnixTime(dateTime);
						gamesettings.data.lastQuestTime = ToUnixTime(dateTime);
					}
				}
				else
				{
					utcNow = utcNow.AddMinutes(120.0);
					quest.unlockTime = ToUnixTime(utcNow);
					gamesettings.data.lastQuestTime = ToUnixTime(utcNow);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Overwrites the stat only when an active unfinished quest of that type exists. With no such
	/// quest, or an unlisted type, nothing changes.
	/// </summary>
	public void SetValue(Quest.Type type, int value)
	{
		foreach (Quest quest in quests)
		{
			if (quest == null || quest.GetType() != type || !quest.IsActive || quest.IsCompleted)
			{
				continue;
			}
			switch (type)
			{
			case Quest.Type.Moves:
				gamesettings.data.stats.moves = value;
				break;
			case Quest.Type.MovesOneGame:
				gamesettings.data.stats.movesGame = value;
				break;
			case Quest.Type.DefuseOneGame:
				gamesettings.data.stats.defusGame = value;
				break;
			case Quest.Type.MetSnipers:
				gamesettings.data.stats.metSnipers = value;
				break;
			case Quest.Type.MetGrenadiers:
				gamesettings.data.stats.metGrenadiers = value;
				break;
			case Quest.Type.Highscore:
				gamesettings.data.stats.highscore = value;
				break;
			case Quest.Type.CarHit:
				gamesettings.data.stats.carHit = value;
				break;
			case Quest.Type.WaterHit:
				gamesettings.data.stats.waterHit = value;
				break;
			case Quest.Type.SniperHit:
				gamesettings.data.stats.sniperHit = value;
				break;
			case Quest.Type.ExplosionHit:
				gamesettings.data.stats.explosionHit = value;
				break;
			case Quest.Type.MinigameSuccess:
				gamesettings.data.stats.minigameSuccess = value;
				break;
			case Quest.Type.BuyEMP:
				gamesettings.data.stats.buyEMP = value;
				break;
			case Quest.Type.SaveOrBuyMoney:
				gamesettings.data.stats.saveOrBuyMoney = value;
				break;
			}
		}
	}

	/// <summary>
	/// Types without a matching stat read as 0.
	/// </summary>
	private int GetValue(Quest.Type type)
	{
		return type switch
		{
			Quest.Type.Moves => gamesettings.data.stats.moves, 
			Quest.Type.MovesOneGame => gamesettings.data.stats.movesGame, 
			Quest.Type.DefuseOneGame => gamesettings.data.stats.defusGame, 
			Quest.Type.MetSnipers => gamesettings.data.stats.metSnipers, 
			Quest.Type.MetGrenadiers => gamesettings.data.stats.metGrenadiers, 
			Quest.Type.Highscore => gamesettings.data.stats.highscore, 
			Quest.Type.CarHit => gamesettings.data.stats.carHit, 
			Quest.Type.WaterHit => gamesettings.data.stats.waterHit, 
			Quest.Type.SniperHit => gamesettings.data.stats.sniperHit, 
			Quest.Type.ExplosionHit => gamesettings.data.stats.explosionHit, 
			Quest.Type.MinigameSuccess => gamesettings.data.stats.minigameSuccess, 
			Quest.Type.BuyEMP => gamesettings.data.stats.buyEMP, 
			Quest.Type.SaveOrBuyMoney => gamesettings.data.stats.saveOrBuyMoney, 
			_ => 0, 
		};
	}

	/// <summary>
	/// Progress for a type is added only while a quest of that type is active and unfinished, so
	/// events before that quest is activated are not counted.
	/// </summary>
	public void IncreaseValue(Quest.Type type, int value)
	{
		foreach (Quest quest in quests)
		{
			if (quest == null || quest.GetType() != type || !quest.IsActive || quest.IsCompleted)
			{
				continue;
			}
			switch (type)
			{
			case Quest.Type.Moves:
				gamesettings.data.stats.moves += value;
				break;
			case Quest.Type.MovesOneGame:
				gamesettings.data.stats.movesGame += value;
				break;
			case Quest.Type.DefuseOneGame:
				gamesettings.data.stats.defusGame += value;
				break;
			case Quest.Type.MetSnipers:
				gamesettings.data.stats.metSnipers += value;
				break;
			case Quest.Type.MetGrenadiers:
				gamesettings.data.stats.metGrenadiers += value;
				break;
			case Quest.Type.Highscore:
				gamesettings.data.stats.highscore += value;
				break;
			case Quest.Type.CarHit:
				gamesettings.data.stats.carHit += value;
				break;
			case Quest.Type.WaterHit:
				gamesettings.data.stats.waterHit += value;
				break;
			case Quest.Type.SniperHit:
				gamesettings.data.stats.sniperHit += value;
				break;
			case Quest.Type.ExplosionHit:
				gamesettings.data.stats.explosionHit += value;
				break;
			case Quest.Type.MinigameSuccess:
				gamesettings.data.stats.minigameSuccess += value;
				break;
			case Quest.Type.BuyEMP:
				gamesettings.data.stats.buyEMP += value;
				break;
			case Quest.Type.SaveOrBuyMoney:
				gamesettings.data.stats.saveOrBuyMoney += value;
				break;
			}
		}
	}

	/// <summary>
	/// Runs every check, even after one succeeds, and ignores the results. Each check completes at
	/// most one quest of its type.
	/// </summary>
	public void CheckAll()
	{
		CheckMoves();
		CheckMovesOneGame();
		CheckDefusOneGame();
		CheckMetSnipers();
		CheckMetGrenadiers();
		CheckHighscore();
		CheckCarHit();
		CheckWaterHit();
		CheckSniperHit();
		CheckExplosionHit();
		CheckMinigameSuccess();
		CheckBuyEMP();
		CheckSaveOrBuyMoney();
	}

	/// <summary>
	/// Each Check method compares its shared stat with the target of an active unfinished quest of
	/// its type and completes the first one that has reached it. For example, moves at 120 against
	/// a target of 100 completes the quest.
	/// </summary>
	public bool CheckMoves()
	{
		foreach (Quest item in GetQuests(Quest.Type.Moves))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.moves >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckMovesOneGame()
	{
		foreach (Quest item in GetQuests(Quest.Type.MovesOneGame))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.movesGame >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckDefusOneGame()
	{
		foreach (Quest item in GetQuests(Quest.Type.DefuseOneGame))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.defusGame >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckMetSnipers()
	{
		foreach (Quest item in GetQuests(Quest.Type.MetSnipers))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.metSnipers >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckMetGrenadiers()
	{
		foreach (Quest item in GetQuests(Quest.Type.MetGrenadiers))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.metGrenadiers >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckHighscore()
	{
		foreach (Quest item in GetQuests(Quest.Type.Highscore))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.highscore >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckCarHit()
	{
		foreach (Quest item in GetQuests(Quest.Type.CarHit))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.carHit >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckWaterHit()
	{
		foreach (Quest item in GetQuests(Quest.Type.WaterHit))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.waterHit >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckSniperHit()
	{
		foreach (Quest item in GetQuests(Quest.Type.SniperHit))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.sniperHit >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckExplosionHit()
	{
		foreach (Quest item in GetQuests(Quest.Type.ExplosionHit))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.explosionHit >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckMinigameSuccess()
	{
		foreach (Quest item in GetQuests(Quest.Type.MinigameSuccess))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.minigameSuccess >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckBuyEMP()
	{
		foreach (Quest item in GetQuests(Quest.Type.BuyEMP))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.buyEMP >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	public bool CheckSaveOrBuyMoney()
	{
		foreach (Quest item in GetQuests(Quest.Type.SaveOrBuyMoney))
		{
			if (item != null && !item.IsCompleted && item.IsActive && gamesettings.data.stats.saveOrBuyMoney >= item.QuestAttributes.target)
			{
				AfterSuccessfulQuest(item);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reads the value as seconds since the Unix epoch and returns a UTC DateTime.
	/// </summary>
	public DateTime FromUnixTime(long unixTime)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime);
	}

	public long ToUnixTime(DateTime date)
	{
		DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// The subtraction ignores DateTimeKind; callers here pass UTC values. Convert.ToInt64
		// rounds to the nearest second, for example 1.6 to 2.
		return Convert.ToInt64((date - epoch).TotalSeconds);
	}
}
