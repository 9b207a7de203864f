/*
 * Base behavior for pop-ups shown by PopUpManager: Init replays the fade and scale tweens from
 * their start, Close plays them backward, and back or cancel closes through the manager without a
 * Yes answer.
 */
using UnityEngine;

public abstract class UiPopUp : MonoBehaviour
{
	
	public virtual void Init()
	{
		Show();
	}

	void Show()
	{
		GetComponent<TweenAlpha>().ResetToStart();
		GetComponent<TweenScale>().ResetToStart();
		GetComponent<TweenAlpha>().PlayForward();
		GetComponent<TweenScale>().PlayForward();
	}

	public virtual void GoBack()
	{
		ExecuteCancelButton();
	}

    public virtual void ExecuteCancelButton()
	{
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0.0f, 0.0f);
		Singleton<PopUpManager>.Instance.ClosePopUp();
	}
	
	public virtual void Close()
	{
		GetComponent<TweenAlpha>().PlayReverse();
		GetComponent<TweenScale>().PlayReverse();
	}
}
