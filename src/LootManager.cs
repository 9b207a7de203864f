using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The barracks: rank rewards stored for later and the free loot, which comes back
/// freeLootMinutes after it was taken. Both live in the save (rankRewards, nextFreeLootTime).
/// </summary>
public class LootManager : Singleton<LootManager> {

    public int freeLootMinutes = 240;

    public List<SL_RankReward> rankRewards {
        get { return GameSettings.Instance.data.rankRewards; }
    }

    public bool IsFreeLoot() {
        return SecondsLeft() <= 0;
    }

    /// <summary>
    /// Time until the free loot is back, as h:mm:ss.
    /// </summary>
    public string GetRemainingTime() {
        TimeSpan left = TimeSpan.FromSeconds(Math.Max(SecondsLeft(), 0));
        return string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    /// <summary>
    /// Takes the free loot and starts the wait for the next one.
    /// </summary>
    public void GetFree() {
        GameSettings.Instance.data.nextFreeLootTime = GameSettings.Instance.GetActualTimeInSeconds() + freeLootMinutes * 60L;
    }

    /// <summary>
    /// Reminds the player with a local notification when the free loot is back (delay in minutes).
    /// </summary>
    public void SetNotifications() {
        if (!IsFreeLoot()) {
            Notifications.ScheduleLocalNotificationAndroid(Notifications.NotificationUID(), SecondsLeft() / 60, "Free loot", "Your free loot in the barracks is ready.", new Color32(1, 1, 1, 1), true, true, true, string.Empty);
        }
    }

    private long SecondsLeft() {
        return GameSettings.Instance.data.nextFreeLootTime - GameSettings.Instance.GetActualTimeInSeconds();
    }
}
