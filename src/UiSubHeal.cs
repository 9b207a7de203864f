/*
 * Prices the heart card from the current entry of the HQ heal settings. A paid purchase adds armor
 * and steps to the next entry, so the next heal is priced higher. A failed purchase points the
 * Store at coins or money and opens it, unless the price is a video.
 */
using UnityEngine;

/// <summary>
/// Card selling one heart of armor back, up to the character's hearts.
/// </summary>
public class UiSubHeal : UiSub
{
	private HQPreferences hqPreferences;

	public override void Activate (float enableButtonForTime = 0, bool hide = true)
	{
		hqPreferences = Singleton<HQPreferences>.Instance;

		currency = hqPreferences.healSettings [hqPreferences.healIndex].currency;
		price = hqPreferences.healSettings [hqPreferences.healIndex].value;

		base.Activate (enableButtonForTime, hide);
	}

	protected override void OnBuyButtonExecution (bool bought)
	{
		if (bought) {
			Singleton<GameMaster>.Instance.AddArmor ();

			UpdateCurrency ();

			// The index stays on the last entry, which then prices every later heal; with three
			// entries it goes 0, 1, 2, 2.
			if (hqPreferences.healIndex + 1 < hqPreferences.healSettings.Count) {
				hqPreferences.healIndex++;
			}

			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Click);
			if (!isOfflineCurrency) {
				Analytics.Instance.logPurchaseEvent("hq_heal", currency, price);
			} else {
				Analytics.Instance.logPurchaseEvent("hq_heal", offlineCurrency, offlinePrice);
			}
		} else {
			if (currency == Currency.coins) {
				Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.coins;
			} else {
				Singleton<UiManager>.Instance.screenStore.shouldSwitchToScreen = UiScreenStore.ScreenType.money;
			}
            
			if (currency != Currency.video)
				Singleton<UiManager>.Instance.SwitchToScreen (UiManager.Screens.Store, 0.3f);
		}
	}
}
