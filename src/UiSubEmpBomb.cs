/*
 * Sells one EMP bomb at the price of the current HQ preferences entry. A purchase adds a bomb,
 * counts toward the BuyEMP quest, cycles the price index back to the first entry after the last,
 * and rolls a new deaths-to-reset count. A failure routes to the store page for the offer's
 * currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSubEmpBomb : UiSub
{
	private HQPreferences hqPreferences;

	public override void Activate (float enableButtonForTime = 0, bool hide = true)
	{
		hqPreferences = Singleton<HQPreferences>.Instance;

		currency = hqPreferences.empBombSettings [hqPreferences.empIndex].currency;
		price = hqPreferences.empBombSettings [hqPreferences.empIndex].value;

		base.Activate (enableButtonForTime, hide);
	}

	protected override void OnBuyButtonExecution (bool bought)
	{
		if (bought) {
			Singleton<GameSettings>.Instance.data.empCount++;
			Singleton<QuestManager>.Instance.IncreaseValue (Quest.Type.BuyEMP, 1);

			UpdateCurrency ();

			// With three entries the index runs 0, 1, 2, 0.
			if (hqPreferences.empIndex + 1 < hqPreferences.empBombSettings.Count) {
				hqPreferences.empIndex++;
			} else {
				hqPreferences.empIndex = 0;
			}

			// Random.Range with integers excludes the upper bound, so this yields 3 to 7.
			Singleton<GameSettings>.Instance.data.empDeathsToReset = UnityEngine.Random.Range (3, 8);
			screenHQ.previousUsedEmpBomb = true;

			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Click);
			if (!isOfflineCurrency) {
				Analytics.Instance.logPurchaseEvent("hq_emp", currency, price);
			} else {
				Analytics.Instance.logPurchaseEvent("hq_emp", offlineCurrency, offlinePrice);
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
