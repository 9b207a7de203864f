using System;
using UnityEngine;

/// <summary>
/// Shows over a bomb the kinds of reward its mini game gave.
/// </summary>
public class BombBonus : MonoBehaviour {
    public void ShowReward(bool coins, bool money, bool time) { throw new NotImplementedException(); }
}
