using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the level's bombs: placing them per level, their UI order, defusing state and EMP.
/// </summary>
public class BombManager : Singleton<BombManager> {
    public List<BaseBomb> bombList = new List<BaseBomb>();
    /// <summary>
    /// Bombs of a level: one, and one more every levelsPerBomb levels, up to maxBombs.
    /// </summary>
    public int levelsPerBomb = 2;
    public int maxBombs = 5;
    /// <summary>
    /// Seconds on a bomb's timer: bombTime less timeStep a level, at least minBombTime.
    /// </summary>
    public float bombTime = 30f;
    public float timeStep = 1f;
    public float minBombTime = 15f;
    /// <summary>
    /// Seconds of standing on a bomb to defuse it, times the FasterDefus power-up.
    /// </summary>
    public float defuseTime = 2f;
    /// <summary>
    /// Seconds an EMP stops the bombs.
    /// </summary>
    public float empTime = 10f;

    /// <summary>
    /// True while any bomb of the level is being defused.
    /// </summary>
    public bool isDefusing {
        get { return bombList.Exists(b => b.isDefusing); }
    }

    /// <summary>
    /// No live bomb left (each defused or stopped by an EMP): the gates open.
    /// </summary>
    public bool isAllBombsDefused {
        get { return bombList.TrueForAll(b => b.isDefused || b.isDisabled); }
    }

    /// <summary>
    /// Takes the bombs there are off the map and puts the level's bombs on free tiles of the current level ahead of
    /// the player; level 0 gives the tutorial's one bomb. Once the rank opens a mini game, one of them is a mini-game bomb.
    /// </summary>
    public void RecalculateBombs(int level) {
        foreach (BaseBomb bomb in bombList) bomb.Release();
        bombList.Clear();
        ObjectPoolManager pools = Singleton<ObjectPoolManager>.Instance;
        MiniGamePreferences miniGames = Singleton<MiniGamePreferences>.Instance;
        bool miniGame = level > 0 && (miniGames.isFusesAvailable || miniGames.isCodeLockAvailable);
        for (int i = Mathf.Clamp(1 + level / levelsPerBomb, 1, maxBombs); i > 0; i--) {
            Pool pool = miniGame && i == 1 ? pools.bombMiniGameBonusPool : pools.bombPool;
            GameObject go = GroundGeneration.Instance.Place(pool, GameMaster.Instance.level);
            if (go == null) return;
            BaseBomb bomb = go.GetComponent<BaseBomb>();
            bomb.pool = pool;
            bomb.Activate(System.Math.Max(minBombTime, bombTime - level * timeStep));
            bombList.Add(bomb);
        }
    }

    /// <summary>
    /// Orders the bombs, and their timers on the game screen, nearest to the player first.
    /// </summary>
    public void SortBombsUi() {
        Vector3 player = GameMaster.Instance.player.transform.position;
        bombList.Sort((a, b) => Vector3.Distance(a.transform.position, player).CompareTo(Vector3.Distance(b.transform.position, player)));
        for (int i = 0; i < bombList.Count; i++) {
            if (bombList[i].timerUi != null) bombList[i].timerUi.transform.SetSiblingIndex(i);
        }
    }

    public void StopBeebSoundAllBombs() {
        foreach (BaseBomb bomb in bombList) bomb.StopBeepSound();
    }

    public void StopDefusingAllBombs() {
        foreach (BaseBomb bomb in bombList) bomb.StopDefusing();
    }

    public void DisableAllBombs() {
        foreach (BaseBomb bomb in bombList) {
            if (!bomb.isDefused) bomb.Disable(empTime);
        }
    }
}
