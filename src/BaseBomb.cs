using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bomb on a ground tile. While the run is on its timer runs down and it beeps; standing on it defuses it, and
/// when the timer runs out it explodes and the run ends (the tutorial's bomb starts the tutorial over), unless it
/// malfunctions (the BombMalfunction power-up).
/// </summary>
public class BaseBomb : MonoBehaviour {
    /// <summary>
    /// True while the player is defusing this bomb; BombManager.isDefusing reads it.
    /// </summary>
    public bool isDefusing;
    public bool isDefused;
    /// <summary>
    /// Seconds left on the timer.
    /// </summary>
    public float time;
    public AudioSource beep;
    /// <summary>
    /// Shown while defusing a bomb would beat the highscore.
    /// </summary>
    public GameObject highscore;
    /// <summary>
    /// The pool it came from, and its timer on the game screen while it is live.
    /// </summary>
    [HideInInspector] public Pool pool;
    [HideInInspector] public GameObject timerUi;

    private float defusing;
    private float disabled;

    /// <summary>
    /// Stopped by an EMP: the timer stands still and the bomb counts as defused for a while.
    /// </summary>
    public bool isDisabled {
        get { return disabled > 0f; }
    }

    /// <summary>
    /// Arms the bomb with seconds on its timer and shows the timer on the game screen.
    /// </summary>
    public void Activate(float seconds) {
        time = seconds;
        isDefused = isDefusing = false;
        defusing = disabled = 0f;
        timerUi = Singleton<UiObjectPoolManager>.Instance.bombTimerPool.Get();
        timerUi.SetActive(true);
        gameObject.SetActive(true);
        beep.Play();
    }

    void Update() {
        if (isDefused || GameStateManager.isPaused) return;
        if (isDefusing && (defusing += Time.deltaTime) >= BombManager.Instance.defuseTime * Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.FasterDefus)) {
            Defuse(0.5f);
            return;
        }
        highscore.SetActive(GameMaster.Instance.shouldShowHighscore);
        if (disabled > 0f) {
            if ((disabled -= Time.deltaTime) <= 0f) beep.Play();
        } else if ((time -= Time.deltaTime) <= 0f && !Singleton<GameSettings>.Instance.bombNotExploding) {
            if (Random.value < Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.BombMalfunction)) Malfunction();
            else Explode();
            return;
        }
        timerUi.GetComponent<Text>().text = Mathf.CeilToInt(time).ToString();
    }

    public virtual void StartDefusing() {
        if (isDefused) return;
        isDefusing = true;
        defusing = 0f;
        Singleton<AudioManager>.Instance.soundAudioSourceDefusing.Play();
    }

    /// <summary>
    /// Stepping off: the defusing starts over next time.
    /// </summary>
    public virtual void StopDefusing() {
        isDefusing = false;
        Singleton<AudioManager>.Instance.soundAudioSourceDefusing.Stop();
    }

    /// <summary>
    /// Adds seconds to the timer.
    /// </summary>
    public void Suspend(float time) {
        this.time += time;
    }

    /// <summary>
    /// Counts the bomb defused (run and saved counters, DefuseOneGame quest, game bar, the highscore bomb); it leaves
    /// its tile duration seconds later.
    /// </summary>
    public void Defuse(float duration) {
        if (isDefused) return;
        isDefused = true;
        isDefusing = false;
        Singleton<AudioManager>.Instance.soundAudioSourceDefusing.Stop();
        StopBeepSound();
        ReleaseTimer();
        if (GameMaster.Instance.shouldShowHighscore) GameMaster.Instance.CollectHighscoreBomb();
        GameMaster.Instance.AddDefusedBomb();
        Singleton<QuestManager>.Instance.SetValue(Quest.Type.DefuseOneGame, GameMaster.Instance.totalDefusedBombs);
        Singleton<UiManager>.Instance.gameBar.AnimateIncreasingDefusedBombs();
        StartCoroutine(IE_Leave(duration));
    }

    IEnumerator IE_Leave(float duration) {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// EMP: the timer stands still and the beep stops for seconds.
    /// </summary>
    public void Disable(float seconds) {
        disabled = seconds;
        StopBeepSound();
    }

    public void StopBeepSound() {
        beep.Stop();
    }

    /// <summary>
    /// Off the map and back to its pool.
    /// </summary>
    public void Release() {
        StopBeepSound();
        ReleaseTimer();
        pool.Release(gameObject);
    }

    void ReleaseTimer() {
        if (timerUi == null) return;
        Singleton<UiObjectPoolManager>.Instance.bombTimerPool.Release(timerUi);
        timerUi = null;
    }

    /// <summary>
    /// Timer out, at the chance of the BombMalfunction power-up: no explosion; the bomb stops beeping and leaves the
    /// level without counting as defused, so the gates open as when the level's last bomb is defused.
    /// </summary>
    void Malfunction() {
        Debug.Log("Bomb malfunction");
        StopDefusing();
        BombManager.Instance.bombList.Remove(this);
        Release();
    }

    /// <summary>
    /// Timer out: an explosion on the tile, and the end of the run or, in the tutorial, its retry.
    /// </summary>
    void Explode() {
        isDefusing = false;
        StopBeepSound();
        ReleaseTimer();
        Pool explosions = Singleton<ObjectPoolManager>.Instance.smallBombExplosionPool;
        GameObject explosion = explosions.Get();
        explosion.transform.position = transform.position;
        explosion.SetActive(true);
        explosions.Release(explosion, 9.5f);
        gameObject.SetActive(false);
        if (TutorialManager.Instance.state == TutorialManager.State.DefuseBomb) {
            TutorialManager.Instance.state = TutorialManager.State.BombExploded;
        }
        GameMaster.Instance.EndGame(transform.position);
    }
}
