using UnityEngine;

/// <summary>
/// A magnet: for the seconds of the Magnet power-up the player pulls in the coins around.
/// </summary>
public class CollectableMagnet : Collectable {

    protected override void OnCollect() {
        Player player = GameMaster.Instance.player;
        player.magnetTime = Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.Magnet);
        player.magnetParticle.Play();
        Deactivate();
    }

    public override void Activate() {
        isActive = true;
        isCollected = false;
        gameObject.SetActive(true);
    }

    public override void Deactivate() {
        Singleton<ObjectPoolManager>.Instance.magnetPool.Release(gameObject);
    }
}
