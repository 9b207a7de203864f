/*
 * Character selection screen with ten character items laid out on three horizontal pages of four,
 * four and two, 1500 units apart. The items are created once and reused. On each activation the
 * page holding the equipped character is shown instantly and the items fade in one by one. Arrow
 * buttons and horizontal swipes move between pages through SetPage, which places each page's items
 * and aims the position tween at that page. Swipes are ignored while the tutorial is on its
 * BuyCharacter step.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiScreenCharacters : UiScreen
{
    public GameObject          arrowRight;
    public GameObject          arrowLeft;
    public Sprite[]            characterSprites;
    public Transform           container;
    public UiPlaceholderGrid   grid;
    public GameObject          characterPrefab;
    public TweenPosition       tween;

    /// <summary>
    /// The ten item rects in display order; null until the first activation, and exposed through
    /// characterList.
    /// </summary>
    private List<RectTransform> charactersRT;
    private int                 page;

    private const float showDelay = 0.1f;

    private Vector3  lastCursorPosition;
    private bool     isTouchPressed;
    /// <summary>
    /// Page shown before the current SetPage call, used to pick where the tween starts on page 1.
    /// </summary>
    private int      lastPage = 0;

    protected override void ScreenActivation()
    {
        page = 0;
        lastPage = 0;
        // Items are built only on the first activation, so later visits reuse the same ten
        // objects.
        if (charactersRT == null)
        {
            charactersRT = new List<RectTransform>();
            for (int i = 0; i < 10; i++)
            {
                GameObject character = Instantiate(characterPrefab, container);
                character.transform.localScale = Vector3.one;
                character.transform.localPosition = Vector3.one;

                charactersRT.Add(character.GetComponent<RectTransform>());
            }
        }

       // An equipped index of 0–3 opens page 0, 4–7 opens page 1, and anything higher opens page
       // 2; for example, 6 opens page 1.
       if (Singleton<GameSettings>.Instance.data.characterEquipped <= 3)
       {
            SetPage(0, true);
       }
       else if (Singleton<GameSettings>.Instance.data.characterEquipped >= 4 && Singleton<GameSettings>.Instance.data.characterEquipped <= 7)
       {
            SetPage(1, true);
       }
       else
       {
            SetPage(2, true);
       }

        for (int i = 0; i < charactersRT.Count; i++)
        {
            // Each item gets its index, and item i appears i × 0.1 s in, so the tenth waits 0.9 s.
            charactersRT[i].GetComponent<UiCharacterItem>().Activate(i);
            charactersRT[i].GetComponent<UiCharacterItem>().Show(i * showDelay);
        }

        isTouchPressed = false;

        // Arriving during either tutorial step moves the tutorial to BuyCharacter, which also
        // turns off swiping.
        if(Singleton<TutorialManager>.Instance.state == TutorialManager.State.SwitchToCharacters
         ||Singleton<TutorialManager>.Instance.state == TutorialManager.State.BuyCharacter)
       {
          Singleton<TutorialManager>.Instance.Activate(TutorialManager.State.BuyCharacter);
       }
    }

    protected override void ScreenDeactivation()
    {
    }
     
    void Update()
    {
        if (Singleton<TutorialManager>.Instance.state != TutorialManager.State.BuyCharacter)
        {
            // swipe with finger
            if (Input.touchCount > 0)
            {
                // A swipe starts on the first touch's Began phase and is judged on its Ended phase
                // by how far it moved horizontally.
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    isTouchPressed = true;
                    lastCursorPosition = Input.GetTouch(0).position;
                }
            }

            if (Input.touchCount > 0 && isTouchPressed)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    isTouchPressed = false;
                    // Start minus end below -100 means the finger moved right, which shows the
                    // previous page; above 100 it moved left and shows the next. Example: start
                    // 800 and end 600 give 200, so the next page shows.
                    if ((lastCursorPosition.x - Input.GetTouch(0).position.x) < -100.0f)
                    {
                        ExecuteButtonArrowLeft();
                    }
                    else if ((lastCursorPosition.x - Input.GetTouch(0).position.x) > 100.0f)
                    {
                        ExecuteButtonArrowRight();
                    }
                }
            }
        }
    }

	protected override void InternetConnectionChanged()
	{
		Debug.Log("InternetConnectionChanged:" + isInternet);
	}

    /// <summary>
    /// Places the current page's items through the grid and the other pages' items at fixed offsets
    /// of 0, 1500 and 3000, then sets the tween to end at -1500 times the page. An instant call
    /// jumps straight to that end; otherwise the slide plays with a sound. Overwrites page, then
    /// records it in lastPage.
    /// </summary>
    private void SetPage(int page, bool instant)
    {

        this.page = page;
        grid.Clear(false);
        if (page == 0)
        {
            List<RectTransform> page1Items = new List<RectTransform>();
            List<RectTransform> page2Items = new List<RectTransform>();

            grid.Add(charactersRT[0]);
            grid.Add(charactersRT[1]);
            grid.Add(charactersRT[2]);
            grid.Add(charactersRT[3]);
            grid.RepositionAll();

            page1Items.Add(charactersRT[4]);
            page1Items.Add(charactersRT[5]);
            page1Items.Add(charactersRT[6]);
            page1Items.Add(charactersRT[7]);
            grid.Reposition(page1Items, new Vector2(1500.0f, 0.0f));

            page2Items.Add(charactersRT[8]);
            page2Items.Add(charactersRT[9]);
            grid.Reposition(page2Items, new Vector2(3000.0f, 0.0f));

            // Page 0 can only be reached from page 1, so the slide starts at -1500.
            tween.from = new Vector3(-1500.0f, 0.0f, 0.0f);
            tween.to = new Vector3(0.0f, 0.0f, 0.0f);

            arrowRight.SetActive(true);
            arrowLeft.SetActive(false);
        }
        else if (page == 1)
        {
            List<RectTransform> page0Items = new List<RectTransform>();
            List<RectTransform> page2Items = new List<RectTransform>();

            page0Items.Add(charactersRT[0]);
            page0Items.Add(charactersRT[1]);
            page0Items.Add(charactersRT[2]);
            page0Items.Add(charactersRT[3]);
            grid.Reposition(page0Items, new Vector2(0.0f, 0.0f));

            grid.Add(charactersRT[4]);
            grid.Add(charactersRT[5]);
            grid.Add(charactersRT[6]);
            grid.Add(charactersRT[7]);
            grid.RepositionAll(new Vector2(1500.0f, 0.0f));

            page2Items.Add(charactersRT[8]);
            page2Items.Add(charactersRT[9]);
            grid.Reposition(page2Items, new Vector2(3000.0f, 0.0f));

            // Page 1 can be reached from either side, so the start depends on the previous page: 0
            // when coming from page 0, -3000 when coming from page 2.
            if(lastPage == 0)
            {
                tween.from = new Vector3(0.0f, 0.0f, 0.0f);
            }
            else if(lastPage == 2)
            {
                tween.from = new Vector3(-3000.0f, 0.0f, 0.0f);
            }
            tween.to = new Vector3(-1500.0f, 0.0f, 0.0f);

            arrowRight.SetActive(true);
            arrowLeft.SetActive(true);
        }
        else if (page == 2)
        {
            List<RectTransform> page0Items = new List<RectTransform>();
            List<RectTransform> page1Items = new List<RectTransform>();

            page0Items.Add(charactersRT[0]);
            page0Items.Add(charactersRT[1]);
            page0Items.Add(charactersRT[2]);
            page0Items.Add(charactersRT[3]);
            grid.Reposition(page0Items, new Vector2(0.0f, 0.0f));

            page1Items.Add(charactersRT[4]);
            page1Items.Add(charactersRT[5]);
            page1Items.Add(charactersRT[6]);
            page1Items.Add(charactersRT[7]);
            grid.Reposition(page1Items, new Vector2(1500.0f, 0.0f));

            grid.Add(charactersRT[8]);
            grid.Add(charactersRT[9]);
            grid.RepositionAll(new Vector2(3000.0f, 0.0f));

            // Page 2 can only be reached from page 1, so the slide always starts at -1500.
            tween.from = new Vector3(-1500.0f, 0.0f, 0.0f);
            tween.to = new Vector3(-3000.0f, 0.0f, 0.0f);

            arrowRight.SetActive(false);
            arrowLeft.SetActive(true);
        }

        if (instant)
        {
            tween.ResetToEnd();
        }
        else
        {
            tween.PlayForward();
            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Slide, 0.0f, 0.0f);
        }

        lastPage = page;
    }

    public void SetVisualAll()
    {
        for (int i = 0; i < charactersRT.Count; i++)
        {
            charactersRT[i].GetComponent<UiCharacterItem>().SetVisual();
        }
    }

    public void ExecuteButtonHome()
    {
        Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.MainMenu, 0.3f);
        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0.0f, 0.0f);
    }

    public void ExecuteButtonArrowRight()
    {
        // Pages run from 0 to 2; at the edge the page stays the same but the click still sounds.
        if (page + 1 < 3)
        {
            page++;
            SetPage(page, false);
        }

        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0.0f, 0.0f);
    }

    public void ExecuteButtonArrowLeft()
    {
        if (page - 1 >= 0)
        {
            page--;
            SetPage(page, false);
        }

        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0.0f, 0.0f);
    }

    public override void DebugOnInputKeySpace()
    {
        ExecuteButtonHome();
    }

    public override void GoBack()
    {
        ExecuteButtonHome();
    }

    public List<RectTransform> characterList
    {
        get { return charactersRT; }
    }
}
