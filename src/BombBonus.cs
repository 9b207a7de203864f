using UnityEngine;

/// <summary>
/// Shows over a bomb the kinds of reward its mini game gave.
/// </summary>
public class BombBonus : MonoBehaviour {
    public Reward3DPlayer rewardPlayer;

    public void ShowReward(bool coins, bool money, bool time) {
        rewardPlayer.Show(coins, money, time);
    }
}
