/*
 * Fades the alpha of an Image, a Text and a CanvasGroup together, blending between from and to
 * with the base tween's curve output. The value property reads from the first non-null target in
 * that order but writes to all of them, keeping each color's RGB.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Tweens/Alpha")]
public class TweenAlpha : Tween
{
    [Space]
    [Header("TWEEN ALPHA")]
    public Image currentImage;
    public Text currentText;
    public CanvasGroup currentCanvasGroup;

    [Range(0f, 1f)]
    public float from = 1f;

    [Range(0f, 1f)]
    public float to = 1f;

    public float value {
        get {
            if (currentImage != null) {
                return currentImage.color.a;
            }

            if (currentText != null) {
                return currentText.color.a;
            }

            if (currentCanvasGroup != null) {
                return currentCanvasGroup.alpha;
            }

            // With no target at all, the getter reports 0.
            return 0f;
        }
        set {
            if (currentImage != null) {
                currentImage.color = new Color(currentImage.color.r, currentImage.color.g, currentImage.color.b, value);
            }

            if (currentText != null) {
                currentText.color = new Color(currentText.color.r, currentText.color.g, currentText.color.b, value);
            }

            if (currentCanvasGroup != null) {
                currentCanvasGroup.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float curveValue) {
        // Mathf.Lerp clamps curveValue to 0..1, so a curve that overshoots does not push alpha
        // past from or to.
        value = Mathf.Lerp(from, to, curveValue);
    }

    protected override void OnReset() {
        // Auto-binding happens only when no target was assigned. Each component found on this
        // GameObject is stored, and from and to are both set to the current alpha, so the tween
        // changes nothing until configured. Because reads prefer the Image, the later assignments
        // repeat the Image's alpha whenever one exists.
        if (currentImage == null && currentText == null && currentCanvasGroup == null) {
            currentImage = GetComponent<Image>();
            if (currentImage != null) {
                from = to = value;
            }

            currentText = GetComponent<Text>();
            if (currentText != null) {
                from = to = value;
            }

            currentCanvasGroup = GetComponent<CanvasGroup>();
            if (currentCanvasGroup != null) {
                from = to = value;
            }
        }
    }
}
