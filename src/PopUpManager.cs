using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Queues rate and notification pop-ups and shows them one at a time over a shared faded
/// background.
/// </summary>
public class PopUpManager : Singleton<PopUpManager>
{
    public enum Type
    {
        RateUs,
        Notification,
        None
    };

	public GameObject background;
    public GameObject prefabRateUs;
    public GameObject prefabNotification;
    private GameObject currentPopUp;

    private List<Type> popUpList;
    private Type popupState;
    private bool isClosing;

	// Use this for initialization
	void Start ()
	{
		background.SetActive(false);
        popUpList = new List<Type>();
        popupState = Type.None;
	}

	void ShowBackground()
	{
		background.SetActive(true);
         background.GetComponent<TweenAlpha>().PlayForward();
	}

	public void GoBack()
	{
		if (currentPopUp != null) {
			currentPopUp.GetComponent<UiPopUp>().GoBack();
		}
	}

	public void ClosePopUp(bool answeredYes = false)
	{
		// Only an open pop-up that is not closing already is closed, so one close runs at a time.
		if (currentPopUp == null || isClosing)
			return;
		isClosing = true;
		if (currentPopUp != null) {
			currentPopUp.GetComponent<UiPopUp>().Close();
		}
        
        // Closing by any path other than the Yes buttons (they pass true) is logged as "No" for the
        // current pop-up; popupState is reset so a second close doesn't log again.
        if (answeredYes)
            popupState = Type.None;
        if (popupState.Equals(Type.Notification))
            Analytics.Instance.logPopupEvent("Notification-No");
        else if (popupState.Equals(Type.RateUs))
            Analytics.Instance.logPopupEvent("RateUs-No");

        popupState = Type.None;

		// Input stays blocked during the 0.7 s fade so nothing else is tapped while the pop-up is
		// closing.
		Singleton<UiManager>.Instance.allowInputs = false;
		StartCoroutine(IE_ClosePopUp());
	}

	IEnumerator IE_ClosePopUp()
	{
		// The background only fades out when nothing is queued; otherwise it stays up for the next
		// pop-up. Once faded out it is turned off, so a pop-up queued meanwhile shows it again.
		bool fadeOut = popUpList.Count == 0;
		if(fadeOut)
		{
			background.GetComponent<TweenAlpha>().PlayReverse();
		}

		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.7f));

		if(fadeOut)
		{
			background.SetActive(false);
		}

		// currentPopUp remains set until the wait ends, so Update doesn't open the next queued
		// pop-up over the closing one.
		currentPopUp.SetActive(false);
		Destroy(currentPopUp);
		currentPopUp = null;
		isClosing = false;
		Singleton<UiManager>.Instance.allowInputs = true;
	}

    private GameObject InstantiatePopUp(Type type)
    {
        GameObject prefab = null;
        switch (type)
        {
            case Type.RateUs:
                prefab = prefabRateUs;
                popupState = Type.RateUs;
                break;
             case Type.Notification:
                prefab = prefabNotification;
                popupState = Type.Notification;
                break;
           
        }

        // Type.None leaves prefab null, so only RateUs or Notification should be queued.
        GameObject popUp = Instantiate(prefab, transform);
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;
        return popUp;
    }

    /// <summary>
    /// Only queues the pop-up; Update shows it when no other pop-up is open.
    /// </summary>
    public void ShowRateUs()
    {
        popUpList.Add(Type.RateUs);
    }

     public void ShowNotification()
    {
        popUpList.Add(Type.Notification);
       
    }


    // Update is called once per frame
    void Update()
    {
        // Shows queued pop-ups in FIFO order, one per frame at most and only while none is open.
        if (currentPopUp == null && popUpList.Count > 0 )
        {
            if (!background.activeSelf)
            {
                ShowBackground();
            }

            currentPopUp = InstantiatePopUp(popUpList[0]);
            UiPopUp popup = currentPopUp.GetComponent<UiPopUp>();
            popup.Init();
            popUpList.RemoveAt(0);
        }
    }

	public bool isAnyPopUpVisible
	{
		get
		{
			return currentPopUp != null;
		}
	}
}
