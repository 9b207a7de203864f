using UnityEngine;

/// <summary>
/// A coin on the ground: a random number of coins for the run; a magnet the player holds pulls it in from its range.
/// </summary>
public class CollectableCoin : Collectable {

    void Update() {
        Player player = GameMaster.Instance.player;
        if (isActive && player.magnetTime > 0f && Vector3.Distance(player.transform.position, transform.position) <= Singleton<PowerUpManager>.Instance.GetPowerUpRange(PowerUp.Magnet) + 0.5f) {
            Collect();
        }
    }

    protected override void OnCollect() {
        GameMaster.Instance.AddCoin(Singleton<CollectablePreferences>.Instance.GetCoinsRandom());
        Deactivate();
    }

    public override void Activate() {
        isActive = true;
        isCollected = false;
        gameObject.SetActive(true);
    }

    public override void Deactivate() {
        Singleton<ObjectPoolManager>.Instance.coinPool.Release(gameObject);
    }
}
