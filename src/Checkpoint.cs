/*
 * Opens a gate once all bombs are defused and the tutorial state allows it, shuts it again if that
 * stops holding, and runs a one-time countdown for gates under a Line of the current level. Update
 * drives the door tween and the timer, SuspendGateTimer extends the timer, and OnTriggerEnter on
 * the player ends the gate's use and reports whether time ran out to GameMaster.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public GameObject door;
    /// <summary>
    /// Set once the player passes; afterwards Update does nothing and the trigger ignores further
    /// entries.
    /// </summary>
    private bool isUsed = false;
    private bool isDoorOpen = false;

    private TweenPosition doorTween;

    public bool isTimerRunning = false;
    float timer;
    private bool isTimerWarning;
    /// <summary>
    /// Keeps the countdown from restarting when the door closes and reopens.
    /// </summary>
    private bool isTimerStarted;

    // Use this for initialization
    void Start()
    {
        door.SetActive(true);

        isDoorOpen = false;

        doorTween = door.GetComponent<TweenPosition>();
        doorTween.ResetToStart();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isUsed && !GameStateManager.isPaused)
        {
            if (BombManager.Instance.isAllBombsDefused && !isDoorOpen && !GameStateManager.isPaused)
            {
                if (TutorialManager.Instance.state >= TutorialManager.State.DefuseBomb || TutorialManager.Instance.state == TutorialManager.State.None)
                {
                    isDoorOpen = true;
                    doorTween.PlayForward();

                    // Only a gate whose grandparent Line belongs to the current level starts the
                    // countdown, once; other gates, and a reopening gate, just open.
                    if (!isTimerStarted && transform.parent != null && transform.parent.parent != null && transform.parent.parent.GetComponent<Line>() != null && transform.parent.parent.GetComponent<Line>().level == GameMaster.Instance.level)
                    {
                        GameMaster.Instance.ActivateCheckpointTimer(this);
                        UiManager.Instance.screenGame.ActivateGateTimer(new Vector3(transform.position.x + 0.2f, transform.position.y, transform.position.z));
                        isTimerRunning = true;
                        isTimerStarted = true;
                        timer = GroundGeneration.Instance.CalculateTimeToCheckpoint();
                    }
                }
            }

            // The door shuts if a bomb becomes undefused again, but a running countdown keeps
            // going.
            if (!BombManager.Instance.isAllBombsDefused && isDoorOpen)
            {
                isDoorOpen = false;
                doorTween.ResetToStart();
            }

            if (isTimerRunning)
            {
                if (timer > 0)
                {
                    timer -= Time.deltaTime;

                    UiManager.Instance.screenGame.SetGateTimer(timer);

                    // The warning fires once as time drops past 5 s, e.g. 5.01 minus a 0.02 s
                    // frame gives 4.99; adding time later does not clear it.
                    if (timer <= 5f && !isTimerWarning)
                    {
                        isTimerWarning = true;
                        UiManager.Instance.screenGame.ActivateGateTimerWarning();
                    }

                    if (timer <= 0)
                    {
                        isTimerRunning = false;
                        UiManager.Instance.screenGame.EndGateTimer();
                        GroundGeneration.Instance.DisappearTimeCoins();
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name.Equals("PlayerObject"))
        {
            if (!isUsed)
            {
                Bounce.instance.direction = Bounce.Direction.NONE;

                UiManager.Instance.screenGame.DeactivateGateTimer();
                // Passes true when the countdown ran out or never started, since timer keeps its
                // default 0 in that case.
                GameMaster.Instance.CheckpointReached(timer <= 0f);

                Debug.Log("checkpoint!");
                isUsed = true;
                isDoorOpen = false;
                doorTween.PlayReverse();
                AudioManager.Instance.PlayOneShotSound(AudioManager.SoundType.Gate_Close);
            }
        }
    }

    /// <summary>
    /// Adds seconds only while counting down; e.g. 3 s left plus 2 gives 5. After expiry it has no
    /// effect.
    /// </summary>
    public void SuspendGateTimer(float time)
    {
        if (isTimerRunning)
        {
            timer += time;
        }
    }
}
