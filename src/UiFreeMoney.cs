/*
 * Offers a money reward whose cost and amount come from the current entry of the HQ free-money
 * list. A successful purchase credits the money, feeds the quest tracker and moves to the next
 * entry. A failed one sends the player to the store.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiFreeMoney : UiSub
{
	public Text text;

	private HQPreferences hqPreferences;

	public override void Activate (float enableButtonForTime = 0, bool hide = true)
	{
		hqPreferences = Singleton<HQPreferences>.Instance;

		// Currency and price must be set before base.Activate, which picks the buy button from
		// them.
		currency = hqPreferences.freeMoneySettings [hqPreferences.freeMoneyIndex].currencySettings.currency;
		price = hqPreferences.freeMoneySettings [hqPreferences.freeMoneyIndex].currencySettings.value;

		base.Activate (enableButtonForTime, hide);

		text.text = "+" + Functions.GetNumberFormat (hqPreferences.freeMoneySettings [hqPreferences.freeMoneyIndex].amount);
	}

	protected override void OnBuyButtonExecution (bool bought)
	{
		if (bought) {
			SaveData data = Singleton<GameSettings>.Instance.data;
			data.money += hqPreferences.freeMoneySettings [hqPreferences.freeMoneyIndex].amount;
			Singleton<QuestManager>.Instance.IncreaseValue (Quest.Type.SaveOrBuyMoney, hqPreferences.freeMoneySettings [hqPreferences.freeMoneyIndex].amount);

			UpdateCurrency ();

			// The index stops at the last entry, so once it is reached that offer repeats.
			if (hqPreferences.freeMoneyIndex + 1 < hqPreferences.freeMoneySettings.Count) {
				hqPreferences.freeMoneyIndex++;
			}

			screenHQ.previousUsedFreeMoney = true;

			Singleton<AudioManager>.Instance.PlayOneShotSound (AudioManager.SoundType.Click);
			if (!isOfflineCurrency) {
				Analytics.Instance.logPurchaseEvent("hq_money", currency, price);
			} else {
				Analytics.Instance.logPurchaseEvent("hq_money", offlineCurrency, offlinePrice);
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
