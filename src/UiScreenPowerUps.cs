/*
 * Power-up gallery with nine slots split over three horizontal pages of four, four and one. The
 * slot objects are created from prefab on the first activation and reused afterwards. Each
 * activation refills them so that owned power-ups come first and the rest show a question mark.
 * Paging moves the container with a TweenPosition between x offsets 0, -1500 and -3000, driven by
 * the arrow buttons or by a horizontal swipe read in Update. Home and Back go to the Storage
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiScreenPowerUps : UiScreen
{
	public UiPlaceholderGrid grid;
	public TweenPosition tween;

	public GameObject arrowRight;
	public GameObject arrowLeft;

	public GameObject prefab;
	public Transform container;

	/// <summary>
	/// Nine slot components and their RectTransforms, index-aligned. Both stay null until the first
	/// activation.
	/// </summary>
	private List<UiSubPowerUp> powerUps;
	private List<RectTransform> powerUpsRT;

	public bool isLoaded { get; private set; }

	private Vector3 lastCursorPosition;
	private bool isTouchPressed = false;
	private bool isCoinsPage = false;

	private int lastPage = 0;
	private int page = 0;

	protected override void ScreenActivation()
	{
		lastPage = 0;
		page = 0;

		if (powerUps == null)
		{
			powerUps = new List<UiSubPowerUp>();
			powerUpsRT = new List<RectTransform>();

			for (int i = 0; i < 9; i++)
			{

				GameObject go = GameObject.Instantiate(prefab, container);

				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.one;
				powerUps.Add(go.GetComponent<UiSubPowerUp>());
				powerUpsRT.Add(go.GetComponent<RectTransform>());
			}
		}

		// Each slot takes the next power-up after lastUpdatedPowerUp whose index is above 0. For
		// example, if only power-ups 2 and 5 have a positive index, slot 0 shows 2 and slot 1
		// shows 5. Slots 2 to 8 then get the question mark, because the inner scan finds nothing
		// past 5.
		int lastUpdatedPowerUp = -1;

		for(int i = 0; i < powerUps.Count; i++)
		{
			bool hasFound = false;

			for (int j = 0; j < 9; j++)
			{
				int currentIndex = Singleton<PowerUpManager>.Instance.GetPowerUpData((PowerUp)j).index;
				if (currentIndex > 0 && j > lastUpdatedPowerUp || lastUpdatedPowerUp == -1 && currentIndex > 0)
				{
					lastUpdatedPowerUp = j;
					powerUps[i].InitPowerUp((PowerUp)lastUpdatedPowerUp, Singleton<PowerUpManager>.Instance.GetPowerUpData((PowerUp)lastUpdatedPowerUp).index);
					powerUps[i].SetRewardVisible();
					hasFound = true;
					break;
				}
			}
			if (!hasFound)
			{
				powerUps[i].SetQuestionMark();
			}
		}

		tween.ResetToStart();
		for (int i = 0; i < 4; i++)
		{
			grid.Add(powerUps[i].GetComponent<RectTransform>());
			powerUps[i].gameObject.SetActive(true);
		}
		SetPage(0, true);
	}

	protected override void ScreenDeactivation()
	{
		grid.Clear(false);
	}

	private void Update()
	{
		if (Input.touchCount > 0)
		{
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

				// Start x minus end x below -100 means the finger moved right by more than 100
				// pixels, which goes to the previous page. A touch from x 200 to 350 gives -150. A
				// move of 100 pixels or less in either direction does nothing.
				if (lastCursorPosition.x - Input.GetTouch(0).position.x < -100f)
				{
					ExecuteButtonArrowLeft();
				}
				else if (lastCursorPosition.x - Input.GetTouch(0).position.x > 100f)
				{
					ExecuteButtonArrowRight();
				}
			}
		}
	}

	public override void DebugOnInputKeySpace()
	{
	}

	/// <summary>
	/// On each page its own slots are added to the grid and placed by RepositionAll at that page's
	/// offset, and the remaining slots go through Reposition at 0, 1500 or 3000. The tween runs
	/// from the neighbouring page's container position to -1500 times the page number. Page 1
	/// checks lastPage because it has two neighbours.
	/// </summary>
	private void SetPage(int page, bool instant)
	{
		this.page = page;

		grid.Clear(false);

		if (page == 0)
		{
			List<RectTransform> repositionList1 = new List<RectTransform>();
			List<RectTransform> repositionList2 = new List<RectTransform>();
			grid.Add(powerUpsRT[0]);
			grid.Add(powerUpsRT[1]);
			grid.Add(powerUpsRT[2]);
			grid.Add(powerUpsRT[3]);
			grid.RepositionAll();

			repositionList1.Add(powerUpsRT[4]);
			repositionList1.Add(powerUpsRT[5]);
			repositionList1.Add(powerUpsRT[6]);
			repositionList1.Add(powerUpsRT[7]);

			grid.Reposition(repositionList1, new Vector2(1500f, 0f));

			repositionList2.Add(powerUpsRT[8]);
			grid.Reposition(repositionList2, new Vector2(3000f, 0f));

			tween.from = new Vector3(-1500f, 0f, 0f);
			tween.to = new Vector3(0f, 0f, 0f);

			arrowRight.SetActive(true);
			arrowLeft.SetActive(false);
		}
		else if (page == 1)
		{
			List<RectTransform> repositionList1 = new List<RectTransform>();
			List<RectTransform> repositionList2 = new List<RectTransform>();
			repositionList1.Add(powerUpsRT[0]);
			repositionList1.Add(powerUpsRT[1]);
			repositionList1.Add(powerUpsRT[2]);
			repositionList1.Add(powerUpsRT[3]);
			grid.Reposition(repositionList1, new Vector2(0f, 0f));

			grid.Add(powerUpsRT[4]);
			grid.Add(powerUpsRT[5]);
			grid.Add(powerUpsRT[6]);
			grid.Add(powerUpsRT[7]);
			grid.RepositionAll(new Vector2(1500f, 0f));

			repositionList2.Add(powerUpsRT[8]);
			grid.Reposition(repositionList2, new Vector2(3000f, 0f));

			if (lastPage == 0)
			{
				tween.from = new Vector3(0f, 0f, 0f);
			}
			else if (lastPage == 2)
			{
				tween.from = new Vector3(-3000f, 0f, 0f);
			}

			tween.to = new Vector3(-1500f, 0f, 0f);

			arrowRight.SetActive(true);
			arrowLeft.SetActive(true);
		}
		else if (page == 2)
		{
			List<RectTransform> repositionList1 = new List<RectTransform>();
			List<RectTransform> repositionList2 = new List<RectTransform>();
			repositionList1.Add(powerUpsRT[0]);
			repositionList1.Add(powerUpsRT[1]);
			repositionList1.Add(powerUpsRT[2]);
			repositionList1.Add(powerUpsRT[3]);
			grid.Reposition(repositionList1, new Vector2(0f, 0f));

			repositionList2.Add(powerUpsRT[4]);
			repositionList2.Add(powerUpsRT[5]);
			repositionList2.Add(powerUpsRT[6]);
			repositionList2.Add(powerUpsRT[7]);
			grid.Reposition(repositionList2, new Vector2(1500f, 0f));

			grid.Add(powerUpsRT[8]);
			grid.RepositionAll(new Vector2(3000f, 0f));

			tween.from = new Vector3(-1500f, 0f, 0f);
			tween.to = new Vector3(-3000f, 0f, 0f);

			arrowRight.SetActive(false);
			arrowLeft.SetActive(true);
		}

		// Instant mode jumps straight to the end position with no sound, as on activation.
		// Otherwise the slide plays with the Slide sound.
		if (instant)
		{
			tween.ResetToEnd();
		}
		else
		{
			tween.PlayForward();
			Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Slide, 0f, 0f);
		}
		lastPage = page;
	}

	public void ExecuteButtonArrowRight()
	{
		// Pages run from 0 to 2. At either end the page stays the same but the click still plays.
		if (page + 1 < 3)
		{
			this.page++;
			SetPage(this.page, false);
		}
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void ExecuteButtonArrowLeft()
	{
		if (page - 1 >= 0)
		{
			this.page--;
			SetPage(this.page, false);
		}
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public void ExecuteButtonHome()
	{
		Singleton<UiManager>.Instance.SwitchToScreen(UiManager.Screens.Storage, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Click, 0f, 0f);
	}

	public override void GoBack()
	{
		ExecuteButtonHome();
	}
}
