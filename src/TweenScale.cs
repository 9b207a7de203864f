/*
 * Scales a Transform's localScale between from and to using the base tween's curve output.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Scale")]
public class TweenScale : Tween
{
    [Space]
    [Header("TWEEN SCALE")]
    public Transform currentTransform;
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value {
        get {
            return currentTransform.localScale;
        }
        set {
            currentTransform.localScale = value;
        }
    }

    protected override void OnUpdate(float curveValue) {
        // The blend is unclamped; e.g. from (1,1,1), to (2,2,2) and a curve value of 1.1 give 2.1
        // on each axis.
        value = from * (1f - curveValue) + to * curveValue;
    }

    protected override void OnReset() {
        // From and to are seeded with the current scale only the first time currentTransform is
        // bound.
        if (currentTransform == null) {
            currentTransform = currentObject.transform;
            from = to = currentTransform.localScale;
        }
    }
}
