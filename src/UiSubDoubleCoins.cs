/*
 * Offers to double the coins earned in the current run, priced by the current entry of the HQ
 * double-coins list. A successful purchase adds the run's coins again to both the saved coins and
 * the run total, then moves to the next price entry. A failure sends the player to the store.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSubDoubleCoins : UiSub
{
	public Text textCoins;

	private HQPreferences hqPreferences;

	public override void Activate (float enableButtonForTime = 0, bool hide = true)
	{
		hqPreferences = Singleton<HQPreferences>.Instance;

		currency = hqPreferences.doubleCoinsSettings [hqPreferences.doubleCoinsIndex].currency;
		price = hqPreferences.doubleCoinsSettings [hqPreferences.doubleCoinsIndex].value;

		base.Activate (enableButtonForTime, hide);

		textCoins.text = Functions.GetCurrencyFormat (Singleton<GameMaster>.Instance.coins);
	}

	/// <summary>
	/// When no video is available, the fallback price is 1 money instead of the base class's 100
	/// coins.
	/// </summary>
	protected override void SetOfflinePrice ()
	{
		if (currency == Currency.video) {
			offlineCurrency = Currency.money;
			offlinePrice = 1;
		}
	}

	protected override void OnBuyButtonExecution (bool bought)
	{
		if (bought) {
			SaveData data = Singleton<GameSettings>.Instance.data;
			data.coins += Singleton<GameMaster>.Instance.coins;
			Singleton<GameMaster>.Instance.totalCoins += Singleton<GameMaster>.Instance.coins;

			UpdateCurrency ();

			// The index stays on the last entry once it is reached.
			if (hqPreferences.doubleCoinsIndex + 1 < hqPreferences.doubleCoinsSettings.Count) {
				hqPreferences.doubleCoinsIndex++;
			}

			screenHQ.previousUsedDoubleCoins = true;

			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Click);
			if (!isOfflineCurrency) {
				Analytics.Instance.logPurchaseEvent("hq_doublecoins", currency, price);
			} else {
				Analytics.Instance.logPurchaseEvent("hq_doublecoins", offlineCurrency, offlinePrice);
			}
		} else {
			if (currency == Currency.coins) {
				Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
			} else {
				Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
			}
            
			// A failed video offer stays on this screen.
			if (currency != Currency.video)
				Singleton<UiManager>.Instance.SwitchToScreen (UiManager.Screens.Store, 0.3f);
		}
	}
}
