/*
 * Drives a time-based interpolation and hands a curve-shaped progress value to subclasses, which
 * apply it to some property. Each UpdateMe call first uses up playOnStartDelay, then delay, and
 * only then steps a private clock between 0 and duration, up or down depending on forward. The
 * Play and Begin methods reset those counters and the direction. Reset defaults currentObject and
 * calls the subclass OnReset hook to bind a target. Style decides whether a finished run stops,
 * restarts in the same direction or flips. isRunning gates all updating, while isMoving is true
 * only while the clock is actually changing.
 */
using UnityEngine;

public abstract class Tween : OverridableMonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public delegate void onFinished();

    /// <summary>
    /// The tangents of 1 at both ends of the single segment make this a straight line, so by
    /// default the curve output equals time/duration.
    /// </summary>
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    public GameObject currentObject;

    public Style style;

    public int group;

    public bool playOnStart;

    public float playOnStartDelay;

    public float duration = 1f;

    /// <summary>
    /// Position in seconds within the run, kept between 0 and duration: forward runs count it up
    /// and reverse runs count it down.
    /// </summary>
    private float time;

    private float mDelay;

    /// <summary>
    /// Accumulates time against playOnStartDelay. Only the FromStart play methods clear it, so a
    /// plain PlayForward after that delay has already elapsed starts without waiting again.
    /// </summary>
    private float mPlayOnStartDelay;

    public float delay;

    public bool ignoreTimeScale;

    /// <summary>
    /// Direction of the current run; SetTime also reads it to map an external time onto the
    /// reversed clock.
    /// </summary>
    protected bool forward = true;

    public bool isRunning { get; private set; }
    public bool isMoving { get; private set; }

    private void Start() {
        isMoving = false;
        if (playOnStart) {
            PlayForwardFromStart();
        }
    }

    public override void UpdateMe() {
        if (isRunning && enabled) {
            var deltaTime = Time.deltaTime;
            if (ignoreTimeScale) {
                deltaTime = Time.unscaledDeltaTime;
            }

            if (forward) {
                // Each frame takes only one branch, so a frame that finishes a delay does not also
                // advance the clock.
                if (mPlayOnStartDelay < playOnStartDelay) {
                    mPlayOnStartDelay += deltaTime;
                } else if (mDelay < delay) {
                    mDelay += deltaTime;
                } else if (time <= duration) {
                    isMoving = true;
                    time += deltaTime;
                    // Overshoot is clamped so the last OnUpdate gets a curve input of exactly 1;
                    // e.g. duration 1, time 0.98 plus a 0.05 frame becomes 1, not 1.03.
                    if (time >= duration) {
                        time = duration;
                        isRunning = false;
                        isMoving = false;
                    }
                    OnUpdate(curve.Evaluate(time / duration));
                    // With Once the tween stays stopped. Loop restarts at 0 in the same direction,
                    // and PingPong turns around. Both reset mDelay, so delay is waited again at
                    // each restart.
                    if (!isRunning) {
                        if (style == Style.Loop) {
                            BeginForward();
                        } else if (style == Style.PingPong) {
                            BeginReverse();
                        }
                    }
                }
            } else if (mPlayOnStartDelay < playOnStartDelay) {
                mPlayOnStartDelay += deltaTime;
            } else if (mDelay < delay) {
                mDelay += deltaTime;
            } else if (time > 0f) {
                time -= deltaTime;
                isMoving = true;
                if (time <= 0f) {
                    time = 0f;
                    isRunning = false;
                    isMoving = false;
                }
                OnUpdate(curve.Evaluate(time / duration));
                // In reverse, Loop starts another reverse run from duration and PingPong turns
                // forward.
                if (!isRunning) {
                    if (style == Style.Loop) {
                        BeginReverse();
                    } else if (style == Style.PingPong) {
                        BeginForward();
                    }
                }
            }
        }
    }

    /// <summary>
    /// BeginForward and BeginReverse put the clock at the edge the run starts from and reset only
    /// the per-run delay, leaving the start delay as it was.
    /// </summary>
    private void BeginForward() {
        forward = true;
        isRunning = true;
        time = 0f;
        mDelay = 0f;
    }

    private void BeginReverse() {
        forward = false;
        isRunning = true;
        time = duration;
        mDelay = 0f;
    }

    /// <summary>
    /// Applies the start pose at once and rewinds the clock but leaves isRunning untouched, so a
    /// running tween keeps playing from 0.
    /// </summary>
    public void ResetTime() {
        OnUpdate(curve.Evaluate(0f));
        time = 0f;
        mDelay = 0f;
        forward = true;
    }

    [ContextMenu("Reset")]
    public void Reset() {
        isMoving = false;
        isRunning = false;
        if (currentObject == null) {
            currentObject = gameObject;
        }
        OnReset();
    }

    [ContextMenu("ResetToStart")]
    public void ResetToStart() {
        OnUpdate(curve.Evaluate(0f));
        Stop();
    }

    [ContextMenu("ResetToEnd")]
    public void ResetToEnd() {
        OnUpdate(curve.Evaluate(1f));
        Stop();
    }

    [ContextMenu("PlayForward")]
    public void PlayForward() {
        Reset();
        BeginForward();
    }

    [ContextMenu("PlayReverse")]
    public void PlayReverse() {
        Reset();
        BeginReverse();
    }

    [ContextMenu("PlayForwardFromStart")]
    public void PlayForwardFromStart() {
        mPlayOnStartDelay = 0f;
        Reset();
        BeginForward();
    }

    [ContextMenu("PlayReverseFromStart")]
    public void PlayReverseFromStart() {
        mPlayOnStartDelay = 0f;
        Reset();
        BeginReverse();
    }

    [ContextMenu("Stop")]
    public void Stop() {
        isRunning = false;
        isMoving = false;
    }

    [ContextMenu("SetTime")]
    public void SetTime(float m_time) {
        if (delay == 0) {
            var tempTime = m_time - playOnStartDelay;
            if (tempTime > 0) {
                if (!forward) {
                    time = duration - tempTime;
                    playOnStartDelay = 0;
                } else {
                    time = tempTime;
                    playOnStartDelay = 0;
                }
            } else {
                playOnStartDelay -= m_time;
            }
        }
    }

    /// <summary>
    /// Receives the curve output for the current progress; subclasses use it as a blend weight
    /// between their from and to.
    /// </summary>
    protected abstract void OnUpdate(float curveValue);

    /// <summary>
    /// Called from Reset so a subclass can find its target and seed from and to.
    /// </summary>
    protected abstract void OnReset();
}
