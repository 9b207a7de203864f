/*
 * Moves a Transform between from and to, in local or world coordinates as localSpace selects,
 * using the base tween's curve output.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Position")]
public class TweenPosition : Tween
{
    [Space]
    [Header("TWEEN Position")]
    public Transform currentTransform;
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    [Tooltip("Using local position.")]
    public bool localSpace = true;

    public Vector3 value {
        get {
            if (localSpace) {
                return currentTransform.localPosition;
            } else {
                return currentTransform.position;
            }
        }
        set {
            if (localSpace) {
                currentTransform.localPosition = value;
            } else {
                currentTransform.position = value;
            }
        }
    }

    protected override void OnUpdate(float curveValue) {
        // The blend is unclamped; e.g. a curve value of 1.5 with from (0,0,0) and to (2,0,0) lands
        // at (3,0,0).
        value = from * (1f - curveValue) + to * curveValue;
    }

    protected override void OnReset() {
        // Binds and seeds only once, so toggling localSpace afterwards leaves from and to in the
        // space that was active when they were captured.
        if (currentTransform == null) {
            currentTransform = currentObject.transform;
            if (localSpace) {
                from = to = currentTransform.localPosition;
            } else {
                from = to = currentTransform.position;
            }
        }
    }
}
