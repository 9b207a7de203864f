/*
 * In-game bar that shows hearts and a defused-bomb counter, with a fader to show or hide it.
 * SetMaxHealth turns on the first hearts up to the maximum. SetHealth puts each heart in its start
 * (kept) or end (lost) pose and remembers the count in lastArmorCount. With animation on, only the
 * hearts lost since the last call play their tween, and any drop in the count plays the armor
 * warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiGameBar : MonoBehaviour {

    public UiCanvasGroupFader fader;
    public Text bombRemained;
    public Text defusedBombs;
    public TweenColor armorWarningTween;
    public TweenScale tweenScaleDefusedBombs;
    public TweenPlayer[] hearts;
    /// <summary>
    /// Starts at 0, so an animated first call plays no heart tweens and no warning.
    /// </summary>
    int lastArmorCount;

    public void Show()
    {
        fader.Show(false);
    }

    public void Hide()
    {
        fader.Hide(false);
    }

	public void SetHealth(int value, bool animation = false)
	{
        for (int i = 0; i < hearts.Length; i++)
		{
            if (animation)
            {
                // Example with 5 hearts, a last count of 3 and a value of 1: heart 0 resets to
                // start, hearts 1 and 2 play, and hearts 3 and 4 reset to end.
                if (i < value)
                {
                    hearts[i].ResetToStartAllGroups();
                }
                else if (i < lastArmorCount)
                {
                    // A tween can't run on an inactive object, so there the lost heart jumps
                    // straight to its end pose.
                    if (!gameObject.activeInHierarchy)
                    {
                        hearts[i].ResetToEndAllGroups();
                    }
                    else
                    {
                        hearts[i].Play();
                    }
                }
                else if (i >= lastArmorCount)
                {
                    hearts[i].ResetToEndAllGroups();
                }
            }
            else
            {
                if (i < value)
                {
                    hearts[i].ResetToStartAllGroups();
                }
                else
                {
                    hearts[i].ResetToEndAllGroups();
                }
            }
		}

        if (value < lastArmorCount)
        {
            armorWarningTween.PlayForward();
        }

        lastArmorCount = value;
	}

	public void SetMaxHealth(int value)
	{
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i].gameObject.SetActive(i < value);
        }
	}

    public void AnimateIncreasingDefusedBombs()
    {
        tweenScaleDefusedBombs.PlayForward();
        defusedBombs.text = GameMaster.Instance.totalDefusedBombs.ToString();
    }

}
