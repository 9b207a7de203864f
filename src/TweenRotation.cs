/*
 * Rotates a Transform's local rotation between two sets of Euler angles using the base tween's
 * curve output.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Rotation")]
public class TweenRotation : Tween
{
    [Space]
    [Header("TWEEN ROTATION")]
    public Transform currentTransform;
    public bool quaternionLerp;
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Quaternion value {
        get {
            return currentTransform.localRotation;
        }
        set {
            currentTransform.localRotation = value;
        }
    }

    protected override void OnUpdate(float curveValue) {
        // With quaternionLerp the rotation takes the shortest arc between the two orientations.
        // Otherwise each Euler component is lerped on its own, so y going from 0 to 350 turns 350
        // degrees rather than 10. Both paths clamp the curve value.
        value = quaternionLerp ?
            Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), curveValue) :
            Quaternion.Euler(new Vector3(
            Mathf.Lerp(from.x, to.x, curveValue),
            Mathf.Lerp(from.y, to.y, curveValue),
            Mathf.Lerp(from.z, to.z, curveValue)));
    }

    protected override void OnReset() {
        if (currentTransform == null) {
            currentTransform = currentObject.transform;
            // Seeds from the Euler angles Unity reports, which lie in 0..360, so a pose set as -10
            // is captured as 350.
            from = to = currentTransform.localRotation.eulerAngles;
        }
    }
}
