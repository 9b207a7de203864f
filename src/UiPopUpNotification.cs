using UnityEngine;

public class UiPopUpNotification : UiPopUp
{
    public void ExecuteYes()
	{
        // ClosePopUp is told it was a Yes, so it logs no "No" for this pop-up.
        Analytics.Instance.logPopupEvent("Notification-Yes");
        Functions.RegisterForNotifications();
        Singleton<PopUpManager>.Instance.ClosePopUp(true);
	}
}
