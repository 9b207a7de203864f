using System;
using UnityEngine;

/// <summary>
/// Base of the mini games played to defuse a bomb; time counts down from timeMax.
/// </summary>
public abstract class MiniGame : MonoBehaviour {
    [Serializable]
    public class Reward {
        public RewardType type;
        public int value;
    }

    public enum RewardType {
        Coins,
        Money,
        Time
    }

    public MiniGameType minigameType;
    public float time;
    public float timeMax;

    public virtual void Activate() { throw new NotImplementedException(); }
    public virtual void Generate() { throw new NotImplementedException(); }
    protected abstract void GameUpdate();
    public virtual void Succeed() { throw new NotImplementedException(); }
    public virtual void Fail() { throw new NotImplementedException(); }
}
