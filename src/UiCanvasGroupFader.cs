using UnityEngine;

/// <summary>
/// Fades the CanvasGroup on its object in or out over duration seconds of real time (or at once),
/// letting clicks through only while shown.
/// </summary>
public class UiCanvasGroupFader : MonoBehaviour {

    public float duration = 0.3f;

    private float targetAlpha = -1f;

    public void Show(bool instant = false) {
        Fade(1f, instant);
    }

    public void Hide(bool instant = false) {
        Fade(0f, instant);
    }

    private void Fade(float alpha, bool instant) {
        CanvasGroup group = GetComponent<CanvasGroup>();
        group.blocksRaycasts = alpha > 0f;
        targetAlpha = alpha;
        if (instant) {
            group.alpha = alpha;
        }
    }

    void Update() {
        if (targetAlpha >= 0f) {
            CanvasGroup group = GetComponent<CanvasGroup>();
            float step = Time.unscaledDeltaTime / duration;
            group.alpha = targetAlpha > group.alpha ? System.Math.Min(group.alpha + step, targetAlpha) : System.Math.Max(group.alpha - step, targetAlpha);
            if (group.alpha == targetAlpha) {
                targetAlpha = -1f;
            }
        }
    }
}
