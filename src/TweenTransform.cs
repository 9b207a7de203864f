/*
 * Blends this component's own Transform toward the to Transform in world position, local scale and
 * world rotation. The blend starts from the from Transform when one is set, or else from the pose
 * captured on the first update. OnReset binds currentTransform, but the blending always drives
 * transform, not currentTransform.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Transform")]
public class TweenTransform : Tween
{
    [Space]
    [Header("TWEEN TRANSFORM")]
    public Transform currentTransform;
    public Transform from;
    public Transform to;

    Transform mTrans;
    Vector3 mPos;
    Quaternion mRot;
    Vector3 mScale;

    protected override void OnUpdate(float curveValue) {
        // With no to, updates do nothing.
        if (to != null) {
            // The start pose is captured once, on the first update after to is set, and kept for
            // later runs. Replaying without from therefore starts from that first pose rather than
            // the current one.
            if (mTrans == null) {
                mTrans = transform;
                mPos = mTrans.position;
                mRot = mTrans.rotation;
                mScale = mTrans.localScale;
            }

            if (from != null) {
                // Position and scale blend linearly and unclamped, while Slerp clamps the curve
                // value for rotation.
                mTrans.position = from.position * (1f - curveValue) + to.position * curveValue;
                mTrans.localScale = from.localScale * (1f - curveValue) + to.localScale * curveValue;
                mTrans.rotation = Quaternion.Slerp(from.rotation, to.rotation, curveValue);
            } else {
                mTrans.position = mPos * (1f - curveValue) + to.position * curveValue;
                mTrans.localScale = mScale * (1f - curveValue) + to.localScale * curveValue;
                mTrans.rotation = Quaternion.Slerp(mRot, to.rotation, curveValue);
            }
        }
    }

    protected override void OnReset() {
        if (currentTransform == null) {
            currentTransform = currentObject.transform;
        }
    }
}
