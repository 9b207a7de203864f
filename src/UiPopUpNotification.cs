using UnityEngine;

public class UiPopUpNotification : UiPopUp
{
    public void ExecuteYes()
	{
        // Logged before ClosePopUp, which would otherwise log this as a "No".
        Analytics.Instance.logPopupEvent("Notification-Yes");
        Functions.RegisterForNotifications();
        Singleton<PopUpManager>.Instance.ClosePopUp();
	}
}
