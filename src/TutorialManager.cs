/*
 * Drives the tutorial step, stored in the save data's tutorialState so it survives restarts.
 * Activate logs the step and, when the UI exists, hides the current panel and shows the new one;
 * without a UI it only records the state.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager> {

    public bool activated = false;
    private float hideDelay;

    public State state { get { return Singleton<GameSettings>.Instance.data.tutorialState; } set { Singleton<GameSettings>.Instance.data.tutorialState = value; } }

    public void Activate(State state) {
        Analytics.Instance.logTutorialEvent(state);

        UiManager ui = Singleton<UiManager>.Instance;
        if (ui != null) {
            UiTutorial tutorial = Singleton<UiManager>.Instance.tutorial;

            // Deactivate runs before the new state is stored, so its BuyCharacter check sees the
            // old state.
            Deactivate();
            this.state = state;
            tutorial.Show(state);
            activated = true;
        } else { //if ui doesnt exist, just set new state for tutorial
            this.state = state;
            activated = true;
        }
    }

    public void Deactivate(float delay = 0) {
        UiManager ui = Singleton<UiManager>.Instance;
        if (ui != null) {
            UiTutorial tutorial = Singleton<UiManager>.Instance.tutorial;
            if (activated) {
                activated = false;
                tutorial.Hide(false);
            }
            // Leaving BuyCharacter ends the tutorial, but only when a UI exists.
            if (state == State.BuyCharacter) {
                state = State.Done;
            }
            
        }
    }

    public enum State {
        None,
        Start,
        SlideHorizontal,
        SlideVertical,
        DefuseBomb,
        Promotion,
        BombExploded,
        SwitchToCharacters,
        BuyCharacter,
        Done
    }
}
