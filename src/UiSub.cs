/*
 * Base for offer cards that charge coins, money, nothing or a watched video. Activate shows the
 * card and the one buy button for its currency, enabled at once or after a delay counted down in
 * Update. For video offers, Update switches to an offline price while no video is available and
 * switches back when one returns. Purchases go through GameSettings.BuyForPrice, and OnBuyFinished
 * passes the result to the subclass's OnBuyButtonExecution.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UiSub : UiCard
{
	public UiScreenHQ screenHQ;
	public Button button;
	public GameObject checkMark;
	public GameObject buyButtonCoins;
	public GameObject buyButtonMoney;
	public GameObject buyButtonFree;
	public GameObject buyButtonVideo;
	public int price;
	public Currency currency;
	public int offlinePrice;
	public Currency offlineCurrency;
	/// <summary>
	/// True while the fallback price replaces a video offer; every purchase path reads it to choose
	/// between the two prices.
	/// </summary>
	[HideInInspector]
	public bool isOfflineCurrency;

	/// <summary>
	/// Seconds left before the button turns on; zero means it was enabled immediately.
	/// </summary>
	private float enableButtonForTime;
	private float waitForVideoTime;
	private bool isVideoAvailable;

	public virtual void Activate (float enableButtonForTime = 0, bool hide = true)
	{
		if (hide) {
			BaseInit ();
		}

		this.enableButtonForTime = enableButtonForTime;
		waitForVideoTime = 0;

		gameObject.SetActive (true);

		if (checkMark != null) {
			checkMark.SetActive (false);
		}

		SetOnlineBuyButton ();

		if (enableButtonForTime == 0) {
			EnableButton ();
		}
	}

	protected override void Update ()
	{
		base.Update ();

		// Counted with unscaled time, so the delay still runs while the time scale is zero or
		// slowed.
		if (enableButtonForTime > 0) {
			enableButtonForTime -= Time.unscaledDeltaTime;

			if (enableButtonForTime <= 0) {
				EnableButton ();
			}
		}

		// Checked only while the button is interactable, so a video purchase in progress, which
		// disables it, is not switched to the offline price. The OSX editor is excluded from the
		// switch.
		if (currency == Currency.video && Application.platform != RuntimePlatform.OSXEditor && button.interactable) {
			if (!Singleton<AdsController>.Instance.IsVideoAvailable () && !isOfflineCurrency) {
				SetOfflinePrice ();
				SetOfflineBuyButton ();
				EnableButton ();
			} else if (Singleton<AdsController>.Instance.IsVideoAvailable () && isOfflineCurrency) {
				SetOnlineBuyButton ();
			}
		}
	}

	public void EnableButton ()
	{
		button.interactable = true;
	}

	public void DisableButton ()
	{
		button.interactable = false;
	}

	/// <summary>
	/// The default fallback for video offers is 100 coins; subclasses may override it.
	/// </summary>
	protected virtual void SetOfflinePrice ()
	{
		if (currency == Currency.video) {
			offlineCurrency = Currency.coins;
			offlinePrice = 100;
		}
	}

	/// <summary>
	/// All four buttons are hidden first, so only the one for the current currency stays visible;
	/// its alpha tween, if present, is reset.
	/// </summary>
	protected virtual void SetOnlineBuyButton ()
	{
		isOfflineCurrency = false;
		buyButtonCoins.SetActive (false);
		buyButtonMoney.SetActive (false);
		buyButtonFree.SetActive (false);
		buyButtonVideo.SetActive (false);

		switch (currency) {
		case Currency.coins:
			buyButtonCoins.SetActive (true);
			buyButtonCoins.transform.FindChild ("Price").GetComponent<Text> ().text = Functions.GetCurrencyFormat (price);

			if (buyButtonCoins.GetComponent<TweenAlpha> () != null) {
				buyButtonCoins.GetComponent<TweenAlpha> ().ResetToStart ();
			}

			break;
		case Currency.money:
			buyButtonMoney.SetActive (true);
			buyButtonMoney.transform.FindChild ("Price").GetComponent<Text> ().text = Functions.GetCurrencyFormat (price);

			if (buyButtonMoney.GetComponent<TweenAlpha> () != null) {
				buyButtonMoney.GetComponent<TweenAlpha> ().ResetToStart ();
			}

			break;
		case Currency.free:
			buyButtonFree.SetActive (true);

			if (buyButtonFree.GetComponent<TweenAlpha> () != null) {
				buyButtonFree.GetComponent<TweenAlpha> ().ResetToStart ();
			}

			break;
		case Currency.video:
			buyButtonVideo.SetActive (true);

			if (buyButtonVideo.GetComponent<TweenAlpha> () != null) {
				buyButtonVideo.GetComponent<TweenAlpha> ().ResetToStart ();
			}

			buyButtonVideo.transform.FindChild ("Text").gameObject.SetActive (true);
			buyButtonVideo.transform.FindChild ("Icon").gameObject.SetActive (true);
			buyButtonVideo.transform.FindChild ("Preloader").gameObject.SetActive (false);
			break;
		}
	}

	/// <summary>
	/// Mirrors the online layout but follows the offline currency, which has no video case.
	/// </summary>
	private void SetOfflineBuyButton ()
	{
		isOfflineCurrency = true;
		waitForVideoTime = 0;
		buyButtonCoins.SetActive (false);
		buyButtonMoney.SetActive (false);
		buyButtonFree.SetActive (false);
		buyButtonVideo.SetActive (false);

		switch (offlineCurrency) {
		case Currency.coins:
			buyButtonCoins.SetActive (true);
			buyButtonCoins.transform.FindChild ("Price").GetComponent<Text> ().text = Functions.GetCurrencyFormat (offlinePrice);

			if (buyButtonCoins.GetComponent<TweenAlpha> () != null) {
				buyButtonCoins.GetComponent<TweenAlpha> ().ResetToStart ();
			}

			break;
		case Currency.money:
			buyButtonMoney.SetActive (true);
			buyButtonMoney.transform.FindChild ("Price").GetComponent<Text> ().text = Functions.GetCurrencyFormat (offlinePrice);

			if (buyButtonMoney.GetComponent<TweenAlpha> () != null) {
				buyButtonMoney.GetComponent<TweenAlpha> ().ResetToStart ();
			}

			break;
		case Currency.free:
			buyButtonFree.SetActive (true);

			if (buyButtonFree.GetComponent<TweenAlpha> () != null) {
				buyButtonFree.GetComponent<TweenAlpha> ().ResetToStart ();
			}

			break;
		}
	}

	/// <summary>
	/// Video offers disable the button right away so a second tap can't start another request.
	/// While the fallback is active, the offline currency and price are used.
	/// </summary>
	public virtual void ExecuteBuyButton ()
	{
		if ((isOfflineCurrency ? offlineCurrency : currency) == Currency.video) {
			DisableButton ();

			if (buyButtonVideo.GetComponent<TweenAlpha> () != null) {
				buyButtonVideo.GetComponent<TweenAlpha> ().PlayForward ();
			}
		}

		waitForVideoTime = 0;

		Singleton<GameSettings>.Instance.BuyForPrice (isOfflineCurrency ? offlineCurrency : currency, isOfflineCurrency ? offlinePrice : price, this);
	}

	/// <summary>
	/// On success the button is disabled, the matching tween plays, paid currencies get the buy
	/// sound and the check mark is shown. Video gets no tween or sound here. On failure the
	/// subclass reacts and the wrong sound plays.
	/// </summary>
	public virtual void OnBuyFinished (bool bought)
	{
		if (bought) {
			DisableButton ();

			switch (isOfflineCurrency ? offlineCurrency : currency) {
			case Currency.coins:
				if (buyButtonCoins.GetComponent<TweenAlpha> () != null) {
					buyButtonCoins.GetComponent<TweenAlpha> ().PlayForward ();
				}

				Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Buy);

				break;
			case Currency.money:
				if (buyButtonMoney.GetComponent<TweenAlpha> () != null) {
					buyButtonMoney.GetComponent<TweenAlpha> ().PlayForward ();
				}

				Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Buy);

				break;
			case Currency.free:
				if (buyButtonFree.GetComponent<TweenAlpha> () != null) {
					buyButtonFree.GetComponent<TweenAlpha> ().PlayForward ();
				}

				break;
			}

			if (checkMark != null) {
				checkMark.SetActive (true);
			}

			OnBuyButtonExecution (true);
		} else {
			OnBuyButtonExecution (false);
			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Wrong);
		}
	}

	abstract protected void OnBuyButtonExecution (bool bought);

	protected void UpdateCurrency ()
	{
        Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
        Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
	}

	public void HideAllButtons ()
	{
		DisableButton ();
		buyButtonCoins.SetActive (false);
		buyButtonMoney.SetActive (false);
		buyButtonFree.SetActive (false);
		buyButtonVideo.SetActive (false);
	}
}
