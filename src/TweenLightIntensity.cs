/*
 * Animates a Light's intensity between from and to using the base tween's curve output.
 */
using UnityEngine;

[AddComponentMenu("Tweens/Light Intensity")]
public class TweenLightIntensity : Tween
{
    [Space]
    [Header("TWEEN Light Intensity")]
    public Transform currentTransform;
    public Light currentLight;
    public float from;
    public float to;

    public float value {
        get {
            return currentLight.intensity;
        }
        set {
            currentLight.intensity = value;
        }
    }

    protected override void OnUpdate(float curveValue) {
        // The blend is unclamped, so curve values outside 0..1 overshoot; e.g. from 1, to 3 and
        // curveValue 1.2 give 3.4.
        value = from * (1f - curveValue) + to * curveValue;
    }

    protected override void OnReset() {
        // Binding depends on currentTransform: once it is set, currentLight is not searched for
        // again, and from and to keep the intensity captured here.
        if (currentTransform == null) {
            currentTransform = currentObject.transform;
            currentLight = currentTransform.GetComponent<Light>();
            from = to = value;
        }
    }

}
