using System;

/// <summary>
/// How far the notification and rate-us dialogs have got; -1 until first counted.
/// </summary>
[Serializable]
public struct SL_Dialogs {
    public int showed_notification;
    public int showed_rate;
}
