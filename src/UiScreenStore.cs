/*
 * Runs a three-page store (coins, money, gear) that the player cycles through with arrow buttons,
 * page toggles or horizontal swipes. The grid holds only the visible page's cards, the other two
 * pages sit at x offsets of 1500 and 3000, and a position tween slides between them. Other screens
 * set shouldSwitchToScreen to choose the page shown on activation. Activation also starts a
 * coroutine that fills card prices and sets isLoaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CompleteProject;

public class UiScreenStore : UiScreen
{
	public UiPlaceholderGrid grid;
	public TweenPosition tween;
	public GameObject arrowRight;
	public GameObject arrowLeft;
	public GameObject buttonHome;
	public GameObject buttonBack;
	public Toggle toggleCoins;
	public Toggle toggleMoney;
	public Toggle toggleGear;
	public List<RectTransform> coinsRT;
	public List<RectTransform> moneyRT;
	public List<RectTransform> gearRT;

	/// <summary>
	/// False from each activation until IE_InitStore has filled the in-app prices.
	/// </summary>
	public bool isLoaded { get; private set; }

	private Vector3 lastCursorPosition;
	private bool isTouchPressed;
	private ScreenType currentScreen;
	/// <summary>
	/// Page to open on the next activation; other screens set this before switching here, and
	/// Refresh copies currentScreen into it.
	/// </summary>
	public ScreenType shouldSwitchToScreen { get; set; }

	public enum ScreenType { coins, money, gear }

	protected override void ScreenActivation ()
	{
		grid.Clear (false);
		arrowLeft.SetActive (true);
		arrowRight.SetActive (true);

			// Each case starts from a cleared grid and a reset tween, adds the requested page's
			// cards to the grid, and places the other two pages at x 1500 and 3000.
			switch (shouldSwitchToScreen){
		case ScreenType.coins:
			tween.ResetToStart ();
			for (int i = 0; i < coinsRT.Count; i++) {
				grid.Add (coinsRT [i]);
			}

			grid.RepositionAll ();
			grid.Reposition (moneyRT, new Vector2 (1500f, 0));
			grid.Reposition (gearRT, new Vector2 (3000f, 0));
			toggleCoins.isOn = true;
			break;
		case ScreenType.money:
			tween.ResetToStart ();
			for (int i = 0; i < moneyRT.Count; i++) {
				grid.Add (moneyRT [i]);
			}

			grid.RepositionAll (new Vector2 (0, 0));
			grid.Reposition (coinsRT, new Vector2 (1500f, 0));
			grid.Reposition (gearRT, new Vector2 (3000f, 0));
			toggleMoney.isOn = true;
			break;
		case ScreenType.gear:
			tween.ResetToStart ();
			for (int i = 0; i < gearRT.Count; i++) {
				grid.Add (gearRT [i]);
			}

			grid.RepositionAll (new Vector2 (0, 0));
			grid.Reposition (coinsRT, new Vector2 (1500f, 0));
			grid.Reposition (moneyRT, new Vector2 (3000f, 0));
			toggleGear.isOn = true;
			break;
		}

		currentScreen = shouldSwitchToScreen;

		// Cleared before the coroutine starts, so callers see the store as loading again,
		// including after a Refresh.
		isLoaded = false;
		StartCoroutine (IE_InitStore ());

		// Coming from the main menu shows Home; any other origin shows Back, which returns to
		// previousScreen.
		if (Singleton<UiManager>.Instance.previousScreen == UiManager.Screens.MainMenu) {
			buttonHome.SetActive (true);
			buttonBack.SetActive (false);
		} else {
			buttonHome.SetActive (false);
			buttonBack.SetActive (true);
		}
	}

	protected override void ScreenDeactivation ()
	{
		grid.Clear (false);
	}

	private void Update ()
	{
		// A swipe starts when the first touch begins, and its start position is kept until that
		// touch ends.
		if (Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				isTouchPressed = true;
				lastCursorPosition = Input.GetTouch (0).position;
			}
		}

		if (Input.touchCount > 0 && isTouchPressed) {
			if (Input.GetTouch (0).phase == TouchPhase.Ended) {
				isTouchPressed = false;

				// Distance is start minus end: a finger moving right from 200 to 350 gives -150
				// and goes left, and a leftward move goes right. Moves within 100 pixels do
				// nothing.
				if (lastCursorPosition.x - Input.GetTouch (0).position.x < -100) {
					ExecuteButtonLeft ();
				}
				else if (lastCursorPosition.x - Input.GetTouch (0).position.x > 100) {
					ExecuteButtonRight ();
				}
			}
		}
	}

	protected override void InternetConnectionChanged ()
	{
		Refresh ();
	}

	[ContextMenu ("Refresh")]
	public void Refresh ()
	{
		shouldSwitchToScreen = currentScreen;
		ScreenActivation ();
	}

	public override void DebugOnInputKeySpace ()
	{

	}

	/// <summary>
	/// Cycles coins to money to gear and back to coins. The incoming page is laid out at x 1500
	/// beside the outgoing page at 0, with the third page at 3000, then the tween plays forward.
	/// </summary>
	public void ExecuteButtonRight ()
	{
		switch (currentScreen) {
		case ScreenType.coins:
			grid.Clear (false);
			for (int i = 0; i < moneyRT.Count; i++) {
				grid.Add (moneyRT [i]);
			}

			grid.RepositionAll (new Vector2 (1500f, 0));
			grid.Reposition (coinsRT, new Vector2 (0, 0));
			grid.Reposition (gearRT, new Vector2 (3000f, 0));
			tween.PlayForward ();
			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Slide);
			currentScreen = ScreenType.money;
			toggleMoney.isOn = true;
			break;
		case ScreenType.money:
			grid.Clear (false);
			for (int i = 0; i < gearRT.Count; i++) {
				grid.Add (gearRT [i]);
			}

			grid.RepositionAll (new Vector2 (1500f, 0));
			grid.Reposition (moneyRT, new Vector2 (0, 0));
			grid.Reposition (coinsRT, new Vector2 (3000f, 0));
			tween.PlayForward ();
			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Slide);
			currentScreen = ScreenType.gear;
			toggleGear.isOn = true;
			break;
		case ScreenType.gear:
			grid.Clear (false);
			for (int i = 0; i < coinsRT.Count; i++) {
				grid.Add (coinsRT [i]);

			}

			grid.RepositionAll (new Vector2 (1500f, 0));
			grid.Reposition (gearRT, new Vector2 (0, 0));
			grid.Reposition (moneyRT, new Vector2 (3000f, 0));
			tween.PlayForward ();
			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Slide);
			currentScreen = ScreenType.coins;
			toggleCoins.isOn = true;
			break;
		}
	}

	/// <summary>
	/// Cycles the other way, from gear to money to coins to gear. The incoming page goes to x 0 and
	/// the outgoing one to 1500, then the tween plays in reverse, mirroring ExecuteButtonRight.
	/// </summary>
	public void ExecuteButtonLeft ()
	{
		switch (currentScreen) {
		case ScreenType.gear:
			grid.Clear (false);
			for (int i = 0; i < moneyRT.Count; i++) {
				grid.Add (moneyRT [i]);
			}

			grid.RepositionAll (new Vector2 (0, 0));
			grid.Reposition (coinsRT, new Vector2 (3000f, 0));
			grid.Reposition (gearRT, new Vector2 (1500f, 0));

			tween.PlayReverse ();
			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Slide);
			currentScreen = ScreenType.money;
			toggleMoney.isOn = true;
			break;
		case ScreenType.coins:
			grid.Clear (false);
			for (int i = 0; i < gearRT.Count; i++) {
				grid.Add (gearRT [i]);
			}

			grid.RepositionAll (new Vector2 (0, 0));
			grid.Reposition (moneyRT, new Vector2 (3000f, 0));
			grid.Reposition (coinsRT, new Vector2 (1500f, 0));
			tween.PlayReverse ();
			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Slide);
			currentScreen = ScreenType.gear;
			toggleGear.isOn = true;
			break;
		case ScreenType.money:
			grid.Clear (false);
			for (int i = 0; i < coinsRT.Count; i++) {
				grid.Add (coinsRT [i]);
			}

			grid.RepositionAll (new Vector2 (0, 0));
			grid.Reposition (gearRT, new Vector2 (3000f, 0));
			grid.Reposition (moneyRT, new Vector2 (1500f, 0));
			tween.PlayReverse ();
			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Slide);
			currentScreen = ScreenType.coins;
			toggleCoins.isOn = true;
			break;
		}


	}

	/// <summary>
	/// Picks the arrow direction that reaches coins in one step; selecting the page already shown
	/// does nothing.
	/// </summary>
	public void ExecuteToggleCoins ()
	{
		switch (currentScreen) {
		case ScreenType.gear:
			ExecuteButtonRight ();
			break;
		case ScreenType.money:
			ExecuteButtonLeft ();
			break;
		}
	}

	/// <summary>
	/// Money is one step right of coins and one step left of gear.
	/// </summary>
	public void ExecuteToggleMoney ()
	{
		switch (currentScreen) {
		case ScreenType.gear:
			ExecuteButtonLeft ();
			break;
		case ScreenType.coins:
			ExecuteButtonRight ();
			break;
		}
	}

	/// <summary>
	/// Gear is right of money and, wrapping around, left of coins.
	/// </summary>
	public void ExecuteToggleGear ()
	{
		switch (currentScreen) {
		case ScreenType.money:
			ExecuteButtonRight ();
			break;
		case ScreenType.coins:
			ExecuteButtonLeft ();
			break;
		}
	}

	public void ExecuteButtonHome ()
	{
		Singleton<UiManager>.Instance.SwitchToScreen (UiManager.Screens.MainMenu, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Click);
	}

	public void ExecuteButtonBack ()
	{
		Singleton<UiManager>.Instance.SwitchToScreen (Singleton<UiManager>.Instance.previousScreen, 0.3f);
		Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Click);
	}
    
	/// <summary>
	/// Prepares cards for all three pages, then polls the purchaser every 0.2 seconds. Once it is
	/// initialized, the coroutine fills in-app prices and sets isLoaded. The loop has no other
	/// exit, so it runs until then or until the coroutine is stopped.
	/// </summary>
	IEnumerator IE_InitStore ()
	{
		WaitForSeconds wait = new WaitForSeconds (0.2f);
		Purchaser purchaser = Singleton<Purchaser>.Instance;

		// These checks run before the first yield, so they see the page ScreenActivation chose.
		// Only that page's cards are shown, each delayed 0.1 seconds per index, so the fourth
		// waits 0.3 seconds.
		for (int i = 0; i < coinsRT.Count; i++) {
			if (shouldSwitchToScreen == ScreenType.coins) {
				coinsRT [i].GetComponent<UiStoreCard> ().BaseInit ();
				coinsRT [i].GetComponent<UiStoreCard> ().Show (i * 0.1f);
			}
		}

		// Money and gear cards are initialized whichever page is shown; coin cards are not.
		for (int i = 0; i < moneyRT.Count; i++) {
			moneyRT [i].GetComponent<UiStoreCard> ().Init ();

			if (shouldSwitchToScreen == ScreenType.money) {
				moneyRT [i].GetComponent<UiStoreCard> ().BaseInit ();
				moneyRT [i].GetComponent<UiStoreCard> ().Show (i * 0.1f);
			}
		}

		for (int i = 0; i < gearRT.Count; i++) {
			gearRT [i].GetComponent<UiStoreCard> ().Init ();

			if (shouldSwitchToScreen == ScreenType.gear) {
				gearRT [i].GetComponent<UiStoreCard> ().BaseInit ();
				gearRT [i].GetComponent<UiStoreCard> ().Show (i * 0.1f);
			}

              
		}

		// Cards are matched by substring: a card whose key contains a list key takes that entry,
		// and when several entries match, the last one in the list wins.
		for (int i = 0; i < purchaser.coinsList.Count; i++) {
			for (int y = 0; y < coinsRT.Count; y++) {
				var card = coinsRT [y].GetComponent<UiStoreCard> ();

				if (card.key.Contains (purchaser.coinsList [i].key)) {
					card.InitCoins (purchaser.coinsList [i].money, purchaser.coinsList [i].coins);
				}
			}      
		}

		for (int i = 0; i < purchaser.consumablesList.Count; i++) {
			for (int y = 0; y < gearRT.Count; y++) {
				var card = gearRT [y].GetComponent<UiStoreCard> ();

				if (card.key.Contains (purchaser.consumablesList [i].key)) {
					card.InitConvertGear (purchaser.consumablesList [i].priceMoney);
				}
			}    
		}

		// Fixed offline values go to the first four money cards, so the money page needs at least
		// four cards.
		moneyRT [0].GetComponent<UiStoreCard> ().OfflineInitMoney (10);
		moneyRT [1].GetComponent<UiStoreCard> ().OfflineInitMoney (60);
		moneyRT [2].GetComponent<UiStoreCard> ().OfflineInitMoney (140);
		moneyRT [3].GetComponent<UiStoreCard> ().OfflineInitMoney (300);

		while (true) {
			Debug.Log("purchaser.IsInitialized: " + purchaser.IsInitialized());

			// In-app prices are set only after the purchaser reports initialized; until then money
			// cards keep only their offline setup.
			if (purchaser.IsInitialized ()) {
				for (int i = 0; i < purchaser.iapList.Count; i++) {
					for (int y = 0; y < gearRT.Count; y++) {
						var card = gearRT [y].GetComponent<UiStoreCard> ();

						if (card.key.Contains (purchaser.iapList [i].key)) {
							card.InitInAppGear (purchaser.iapList [i].price);
						}
					}

					for (int y = 0; y < moneyRT.Count; y++) {
						var card = moneyRT [y].GetComponent<UiStoreCard> ();

						if (card.key.Contains (purchaser.iapList [i].key)) {
							card.InitMoney (purchaser.iapList [i].price, purchaser.iapList [i].reward);
						}
					}
				}

				isLoaded = true;
				yield break;
			}
            
			yield return wait;
		}
	}

	public override void GoBack ()
	{
		ExecuteButtonBack ();
	}
}
