/*
 * Advances the tutorial when an object tagged Player enters this trigger. With the D-pad option
 * off, the vertical trigger moves Start to SlideVertical and the horizontal one moves
 * SlideVertical to SlideHorizontal. With the D-pad on, those two steps are only logged to
 * analytics. The bomb trigger then activates DefuseBomb.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {

    private TutorialManager tutorialManager;
    public TriggerAction action = TriggerAction.NONE;

	// Use this for initialization
	void Start () {
        tutorialManager = Singleton<TutorialManager>.Instance;
	}

    void OnTriggerEnter(Collider col) {
        if (col.tag.Equals("Player")) {
            switch (action) {
                case TriggerAction.TUTORIAL_HORIZONTAL:
                    if (!Singleton<GameSettings>.Instance.data.options.dpad)
                    {
                        // Fires only from SlideVertical, so crossing this trigger again later
                        // changes nothing.
                        if (tutorialManager.state == TutorialManager.State.SlideVertical && tutorialManager.state != TutorialManager.State.SlideHorizontal)
                        {
                            tutorialManager.Activate(TutorialManager.State.SlideHorizontal);
                            Debug.Log("horizontal");
                        }
                    }
                    else{
						Analytics.Instance.logTutorialEvent(TutorialManager.State.SlideHorizontal);
                        }
                    
                    break;
                case TriggerAction.TUTORIAL_VERTICAL:
                    if (!Singleton<GameSettings>.Instance.data.options.dpad)
                    {
                        // Fires only from Start.
                        if (tutorialManager.state == TutorialManager.State.Start && tutorialManager.state != TutorialManager.State.SlideVertical)
                        {
                            tutorialManager.Activate(TutorialManager.State.SlideVertical);
                            Debug.Log("vertical");
                        }
                    }
                    else{
						Analytics.Instance.logTutorialEvent(TutorialManager.State.SlideVertical);
                        }
                    break;
                case TriggerAction.TUTORIAL_BOMB:
                    // By precedence this reads: the state is SlideHorizontal, or the D-pad is on
                    // and the state is not already DefuseBomb. For example, D-pad on with state
                    // Start activates, while D-pad off with state Start does not.
                    if ((tutorialManager.state == TutorialManager.State.SlideHorizontal || tutorialManager.state == TutorialManager.State.DefuseBomb) && tutorialManager.state != TutorialManager.State.DefuseBomb || (tutorialManager.state != TutorialManager.State.DefuseBomb && Singleton<GameSettings>.Instance.data.options.dpad))
                    {
                        BombManager.Instance.RecalculateBombs(0);
                        tutorialManager.Activate(TutorialManager.State.DefuseBomb);
                    }
                    break;
            }
        }
    }

    public enum TriggerAction {
        /// <summary>
        /// Starts at 1, so the other actions are 2 to 4. NONE matches no case and does nothing.
        /// </summary>
        NONE = 1,
        TUTORIAL_HORIZONTAL,
        TUTORIAL_VERTICAL,
        TUTORIAL_BOMB
    }
}
