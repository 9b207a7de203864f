/*
 * Alternates two ObjectGeneration tweens so that only one runs at a time. References are fetched
 * lazily each frame until both exist, and the second tween starts disabled. When the active tween
 * has moved and both have stopped, the roles swap.
 */
using UnityEngine;

public class SwitchObjectGeneration : MonoBehaviour {

	// Use this for initialization
	void Start () {
        firstTween = first.actualTweenPos;
        secondTween = second.actualTweenPos;
        if (secondTween != null) {
            secondTween.enabled = false;
        }
    }

	// Update is called once per frame
	void Update () {
        if (firstTween == null) {
            firstTween = first.actualTweenPos;
        }

        if (secondTween == null) {
            secondTween = second.actualTweenPos;
            if (secondTween != null) {
                secondTween.enabled = false;
            }
        }

        if (firstTween != null && secondTween != null) {
            // actualMoved is set only after the active tween has been seen moving, so a swap
            // happens once per completed movement and not on the first idle frame.
            if (firstActive && !firstTween.isMoving && !secondTween.isMoving && actualMoved) {
                firstActive = false;
                actualMoved = false;
                firstTween.enabled = false;
                secondTween.enabled = true;
            } else if (!firstActive && !firstTween.isMoving && !secondTween.isMoving && actualMoved) {
                firstActive = true;
                actualMoved = false;
                firstTween.enabled = true;
                secondTween.enabled = false;
            }

            if (firstActive && firstTween.isMoving) {
                actualMoved = true;
            }
            if (!firstActive && secondTween.isMoving) {
                actualMoved = true;
            }
        }
    }

    public ObjectGeneration first;
    public ObjectGeneration second;
    public TweenPosition firstTween;
    public TweenPosition secondTween;

    /// <summary>
    /// True while the first tween is the enabled one.
    /// </summary>
    private bool firstActive = true;
    private int switchCount = 3;
    private int count = 0;
    private bool actualMoved = false;
}
