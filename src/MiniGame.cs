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

    bool isActive;

    /// <summary>
    /// Starts play: the timer runs from here until success, failure or time out.
    /// </summary>
    public virtual void Activate() { isActive = true; }

    /// <summary>
    /// Builds a new round; subclasses set time and timeMax from their settings.
    /// </summary>
    public virtual void Generate() { isActive = false; }

    protected abstract void GameUpdate();

    /// <summary>
    /// Counts unscaled time, as the game is paused while a mini game runs; fails at 0.
    /// </summary>
    void Update() {
        if (!isActive) return;
        time -= Time.unscaledDeltaTime;
        GameUpdate();
        if (time <= 0f) {
            time = 0f;
            Fail();
        }
    }

    public virtual void Succeed() {
        isActive = false;
        Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.MinigameSuccess, 1);
    }

    /// <summary>
    /// Costs one armor (despite the pause) and closes the mini game; the bomb stays live.
    /// </summary>
    public virtual void Fail() {
        isActive = false;
        Singleton<GameMaster>.Instance.player.SetInjure(type: InjureType.minigame, ignorePause: true);
        Singleton<GameMaster>.Instance.DeactiveMiniGame();
    }
}
