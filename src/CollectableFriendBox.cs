using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A Facebook friend's box: collecting it records the visit for today; the game screen's arrow shows it.
/// </summary>
public class CollectableFriendBox : Collectable {

    protected override void OnCollect() {
        List<SL_VisitedFriend> visits = Singleton<GameSettings>.Instance.data.visitedFriends;
        visits.Add(new SL_VisitedFriend { lastVisited = Singleton<QuestManager>.Instance.ToUnixTime(DateTime.UtcNow) });
        Deactivate();
    }

    public override void Activate() {
        isActive = true;
        isCollected = false;
        gameObject.SetActive(true);
        Singleton<UiManager>.Instance.screenGame.friendArrow.SetActive(true);
    }

    public override void Deactivate() {
        Singleton<UiManager>.Instance.screenGame.DeactivateFriendArrow();
        Singleton<ObjectPoolManager>.Instance.fbBoxPool.Release(gameObject);
    }
}
