using UnityEngine;

/// <summary>
/// A time coin: a random number of seconds more on the gate's countdown.
/// </summary>
public class CollectableTime : Collectable {

    protected override void OnCollect() {
        GameMaster.Instance.SuspendGateTimer(Singleton<CollectablePreferences>.Instance.GetTimeBonusRandom());
        Deactivate();
    }

    public override void Activate() {
        isActive = true;
        isCollected = false;
        gameObject.SetActive(true);
    }

    public override void Deactivate() {
        Singleton<ObjectPoolManager>.Instance.timePool.Release(gameObject);
    }
}
