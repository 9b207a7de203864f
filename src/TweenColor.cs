/*
 * Blends the color of an Image, a Text or both between from and to using the base tween's curve
 * output. Reads prefer the Image and fall back to white when there is no target.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Tweens/Color")]
public class TweenColor : Tween
{
    [Space]
    [Header("TWEEN COLOR")]
    public Image currentImage;
    public Text currentText;
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value {
        get {
            if (currentImage != null) {
                return currentImage.color;
            }

            if (currentText != null) {
                return currentText.color;
            }

            return Color.white;
        }
        set {
            if (currentImage != null) {
                currentImage.color = value;
            }

            if (currentText != null) {
                currentText.color = value;
            }
        }
    }

    protected override void OnUpdate(float curveValue) {
        // Color.Lerp clamps the curve value to 0..1, so the result never passes from or to.
        value = Color.Lerp(from, to, curveValue);
    }

    protected override void OnReset() {
        // Each target is looked up only if unassigned. Finding one seeds from and to with its
        // current color, so a GameObject with both components is seeded from the Image.
        if (currentImage == null) {
            currentImage = GetComponent<Image>();
            if (currentImage != null) {
                from = to = value;
            }
        }

        if (currentText == null) {
            currentText = GetComponent<Text>();
            if (currentText != null) {
                from = to = value;
            }
        }
    }
}
