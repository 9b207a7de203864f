using UnityEngine;

public class UiPopUpRateUs : UiPopUp
{
	public void ExecuteRateUs()
    { 
         // ClosePopUp is told it was a Yes, so it logs no "No" for this pop-up.
         Analytics.Instance.logPopupEvent("RateUs-Yes");
         Functions.RateGame();
		 Singleton<PopUpManager>.Instance.ClosePopUp(true);
    }
}
