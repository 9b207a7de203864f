using UnityEngine;

/// <summary>
/// Base of the UI cards that animate in: BaseInit puts the card's tweens back at their (hidden)
/// start, Show brings the card back and plays them forward after a delay of real time, so cards can appear one by one.
/// </summary>
public class UiCard : MonoBehaviour {

    public TweenPlayer tweenPlayer;

    private float showDelay = -1f;

    public void BaseInit() {
        showDelay = -1f;
        if (tweenPlayer != null) {
            tweenPlayer.ResetToStart();
        }
    }

    public void Show(float delay) {
        gameObject.SetActive(true);
        showDelay = delay;
    }

    protected virtual void Update() {
        if (showDelay >= 0f) {
            showDelay -= Time.unscaledDeltaTime;
            if (showDelay <= 0f) {
                showDelay = -1f;
                if (tweenPlayer != null) {
                    tweenPlayer.Play();
                }
            }
        }
    }
}
