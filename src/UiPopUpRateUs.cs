using UnityEngine;

public class UiPopUpRateUs : UiPopUp
{
	public void ExecuteRateUs()
    { 
         // Logged before ClosePopUp so the "No" branch doesn't fire for this pop-up.
         Analytics.Instance.logPopupEvent("RateUs-Yes");
         Functions.RateGame();
		 Singleton<PopUpManager>.Instance.ClosePopUp();
    }
}
