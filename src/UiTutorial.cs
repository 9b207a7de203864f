/*
 * Shows and hides one tutorial overlay at a time, chosen by TutorialManager.State. Show fades in
 * that state's overlay and starts a timer of seconds on screen. For some states it moves a live UI
 * element under the overlay: the power-up cards, the characters button or a character card. Hide
 * runs IE_Hide, which fades the overlay out and puts those elements back. The DefuseBomb overlay
 * hides itself after three seconds through Update.
 */
using UnityEngine;
using System.Collections;

public class UiTutorial : MonoBehaviour {
    
    public Tween                tweenAlpha;
    public Animator             animatorTouchSlide;
    public GameObject           tutorialPromotion;
    public Transform            promotionSiblingIndex;
    public GameObject           tutorialDefuseBomb;
    public GameObject           tutorialSwitchToCharacters;
    public GameObject           tutorialBuyCharacter;
    
    private GameObject          buttonCharacters;
    private GameObject          characterCard;
    private GameObject[]        powerUpCards;
    /// <summary>
    /// The state last shown. IE_Hide picks what to undo from it, so it must still match what Show
    /// did.
    /// </summary>
    private TutorialManager.State state;
    /// <summary>
    /// Set only for DefuseBomb; Update calls Hide when it runs out.
    /// </summary>
    private float               timeToDeactivate;
    private    bool             isTimerRunning;
    public float                timer
    {
        get;
        set;
    }
    
    private bool                isActivated;
    /// <summary>
    /// True from the start of IE_Hide until it finishes, unless Show clears it first.
    /// </summary>
    private bool                hiding;
    
    void Update()
    {
        if (timeToDeactivate > 0)
        {
            timeToDeactivate -= Time.deltaTime;
            if (timeToDeactivate <= 0)
            {
                Hide();
            }
        }

        if (isTimerRunning)
        {
            timer += Time.deltaTime;
        }
    }
    
    public void Show(TutorialManager.State state)
    {
        Debug.Log("Tutorial Show:" + state);
        // A hide still running is redone as instant while state still names the old step, so that
        // step's elements are put back before the new one is shown.
        if (hiding)
        {
            Hide(true);
        }
        hiding              = false;
        this.state          = state;
        isActivated         = true;
        timer               = 0.0f;
        isTimerRunning      = true;
        // By default raycasts are blocked so that input reaches the overlay. DefuseBomb with the
        // d-pad option lets them through.
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        switch (state)
        {
            case TutorialManager.State.SlideHorizontal:
                animatorTouchSlide.gameObject.SetActive(true);
                tweenAlpha.PlayForward();
                animatorTouchSlide.SetTrigger("Horizontal");
                    break;
            
            case TutorialManager.State.SlideVertical:
                animatorTouchSlide.gameObject.SetActive(true);
                tweenAlpha.PlayForward();
                animatorTouchSlide.SetTrigger("Vertical");
                break;
                
            case TutorialManager.State.DefuseBomb:
                tutorialDefuseBomb.SetActive(true);
                timeToDeactivate = 3.0f;
                tweenAlpha.PlayForward();
                
                if (Singleton <GameSettings>.Instance.data.options.dpad)
                {
                    GetComponent<CanvasGroup>().blocksRaycasts = false;
                }

                break;

            case TutorialManager.State.Promotion:
                // Each card is inserted at sibling index 1, right after the overlay's first child,
                // so the three end up at indices 1 to 3 in reverse order.
                powerUpCards = new GameObject[3];
                tutorialPromotion.SetActive(true);
                tweenAlpha.PlayForward();
                GameObject hand = tutorialPromotion.transform.FindChild("HandParent").gameObject;
                // The hand's TweenAlpha is reset to its start now and played forward after 2.8
                // seconds.
                StartCoroutine(IE_HideHand(2.8f, hand));
                for (int i = 0; i < 3; i++)
                {
                    powerUpCards[i] = Singleton <UiManager>.Instance.screenPromotion.subPowerUps[i].gameObject;
                    powerUpCards[i].transform.SetParent(tutorialPromotion.transform);
                    powerUpCards[i].transform.SetSiblingIndex(1);
                }
                break;

            case TutorialManager.State.SwitchToCharacters:
                tutorialSwitchToCharacters.SetActive(true);
                tweenAlpha.PlayForward();
                buttonCharacters = Singleton <UiManager>.Instance.screenMainMenu.buttonCharacters.gameObject;
                buttonCharacters.transform.SetParent(tutorialSwitchToCharacters.transform);
                buttonCharacters.transform.SetSiblingIndex(1);
                break;

            case TutorialManager.State.BuyCharacter:
                tutorialBuyCharacter.SetActive(true);
                tweenAlpha.PlayForward();
                characterCard = Singleton <UiManager>.Instance.screenCharacters.characterList[1].gameObject;
                characterCard.transform.SetParent(tutorialBuyCharacter.transform);
                characterCard.transform.SetSiblingIndex(1);
                break;
        }
    }
    
    /// <summary>
    /// The coroutine is started by name so that an instant call can stop a running IE_Hide first.
    /// </summary>
    public void Hide(bool instant = false)
    {
        if (instant)
        {
            StopCoroutine("IE_Hide");
        }

        StartCoroutine("IE_Hide", instant);
    }
    
    IEnumerator IE_Hide(bool instant)
    {
        Debug.Log("Tutorial Hide:" + state + " instant:" + instant);
        hiding = true;

        switch (state)
        {
            case TutorialManager.State.SlideHorizontal:
            case TutorialManager.State.SlideVertical:
                if (instant)
                {
                    animatorTouchSlide.gameObject.SetActive(false);
                }
                else
                {
                    // Slides stay up at least 2.6 seconds: after 1 second on screen, the hide
                    // waits 1.6 seconds more before the 0.4-second fade.
                    if (timer < 2.6f)
                    {
                        yield return new WaitForSeconds(2.6f - timer);
                    }
                    tweenAlpha.PlayReverse();
                    yield return new WaitForSeconds(0.4f);
                    animatorTouchSlide.gameObject.SetActive(false);
                }
                break;

            case TutorialManager.State.DefuseBomb:
                tweenAlpha.PlayReverse();
                yield return new WaitForSeconds(0.4f);
                tutorialDefuseBomb.gameObject.SetActive(false);
                break;
            
            case TutorialManager.State.Promotion:
                for (int i = 0; i < 3; i++)
                {
                    // Each card takes the marker's current index. The marker then moves up one, so
                    // the cards end just before promotionSiblingIndex in their original order.
                    powerUpCards[i].transform.SetParent(Singleton <UiManager>.Instance.screenPromotion.transform);
                    powerUpCards[i].transform.SetSiblingIndex(promotionSiblingIndex.GetSiblingIndex());
                }
                tweenAlpha.PlayReverse();
                yield return new WaitForSeconds(0.4f);
                tutorialPromotion.SetActive(false);
                break;
            
            case TutorialManager.State.SwitchToCharacters:
                // SetParent with no index adds the element as the last child of its parent.
                buttonCharacters.transform.SetParent(Singleton <UiManager>.Instance.screenMainMenu.transform);
                tweenAlpha.PlayReverse();
                yield return new WaitForSeconds(0.4f);
                tutorialSwitchToCharacters.SetActive(false);
                break;
            
            case TutorialManager.State.BuyCharacter:
                characterCard.transform.SetParent(Singleton <UiManager>.Instance.screenCharacters.container.transform);
                tweenAlpha.PlayReverse();
                yield return new WaitForSeconds(0.4f);
                tutorialBuyCharacter.SetActive(false);
                break;
        }
        // Timer stops only once the fade finishes, so timer holds the full time shown; a step
        // shown meanwhile (hiding is false again) keeps its timer.
        if (hiding)
        {
            isTimerRunning = false;
            hiding         = false;
        }
    }

    /// <summary>
    /// Resets the hand's alpha tween to its start, then plays it forward after delay seconds.
    /// </summary>
    IEnumerator IE_HideHand(float delay, GameObject handObject)
    {
        handObject.GetComponent<TweenAlpha>().ResetToStart();
        yield return new WaitForSeconds(delay);
        handObject.GetComponent<TweenAlpha>().PlayForward();
    }
}
