/*
 * Plays, stops or snaps the Tween components on a target GameObject, optionally including its
 * children, filtered by their group number. Every method resolves target, falling back to this
 * GameObject, and collects the tweens again, so tweens added or removed since the last call are
 * picked up. The tweens field only holds the result of the latest lookup. The parameterless
 * overloads use this component's own group field.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Player")]
public class TweenPlayer : MonoBehaviour {

    public GameObject target;
    public int group;
    public bool includeChildren;
    private Tween[] tweens;

    /// <summary>
    /// Only tweens whose group matches and whose GameObject is active in the hierarchy are started.
    /// Each one restarts through PlayForward or PlayReverse, which rebinds it and puts its clock at
    /// the matching edge.
    /// </summary>
    public void Play(int group, bool forward = true) {
        var targetGameObject = target == null ? gameObject : target;

        tweens = includeChildren ? targetGameObject.GetComponentsInChildren<Tween>() : targetGameObject.GetComponents<Tween>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i) {
            var tween = tweens[i];
            // The activity check applies only to starting; the stop and reset methods below act on
            // inactive tweens too.
            if (tween.group == group && tween.gameObject.activeInHierarchy) {
                if (forward) {
                    tween.PlayForward();
                } else {
                    tween.PlayReverse();
                }
            }
        }
    }

    [ContextMenu("Play")]
    public void Play() {
        Play(group);
    }

    public void Play(bool forward) {
        Play(group, forward);
    }

    /// <summary>
    /// Defaults to group 0 rather than the group field, so calling it with no argument stops group
    /// 0 whatever group is configured.
    /// </summary>
    public void Stop(int group = 0) {
        var targetGameObject = target == null ? gameObject : target;

        tweens = includeChildren ? targetGameObject.GetComponentsInChildren<Tween>() : targetGameObject.GetComponents<Tween>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i) {
            var tween = tweens[i];
            if (tween.group == group) {
                tween.Stop();
            }
        }
    }

    /// <summary>
    /// Ignores group and stops every tween collected.
    /// </summary>
    public void StopAllGroups() {
        var targetGameObject = target == null ? gameObject : target;

        tweens = includeChildren ? targetGameObject.GetComponentsInChildren<Tween>() : targetGameObject.GetComponents<Tween>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i) {
            var tween = tweens[i];
            tween.Stop();
        }
    }

    public void ResetToStart() {
        ResetToStart(group);
    }

    /// <summary>
    /// Snaps matching tweens to their curve start and stops them, inactive ones included.
    /// </summary>
    public void ResetToStart(int group) {
        var targetGameObject = target == null ? gameObject : target;

        tweens = includeChildren ? targetGameObject.GetComponentsInChildren<Tween>() : targetGameObject.GetComponents<Tween>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i) {
            var tween = tweens[i];
            if (tween.group == group) {
                tween.ResetToStart();
            }
        }
    }

    public void ResetToStartAllGroups() {
        var targetGameObject = target == null ? gameObject : target;

        tweens = includeChildren ? targetGameObject.GetComponentsInChildren<Tween>() : targetGameObject.GetComponents<Tween>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i) {
            var tween = tweens[i];
            tween.ResetToStart();
        }
    }

    public void ResetToEnd() {
        ResetToEnd(group);
    }

    public void ResetToEnd(int group) {
        var targetGameObject = target == null ? gameObject : target;

        tweens = includeChildren ? targetGameObject.GetComponentsInChildren<Tween>() : targetGameObject.GetComponents<Tween>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i) {
            var tween = tweens[i];
            if (tween.group == group) {
                tween.ResetToEnd();
            }
        }
    }

    public void ResetToEndAllGroups() {
        var targetGameObject = target == null ? gameObject : target;

        tweens = includeChildren ? targetGameObject.GetComponentsInChildren<Tween>() : targetGameObject.GetComponents<Tween>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i) {
            var tween = tweens[i];
            tween.ResetToEnd();
        }
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the inspector; here it defaults
    /// target to this GameObject.
    /// </summary>
    public void Reset() {
        if (target == null) {
            target = gameObject;
        }
    }
}
