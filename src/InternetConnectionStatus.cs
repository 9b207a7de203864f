using UnityEngine;

/// <summary>
/// Tells whether the device can reach the network.
/// </summary>
public static class InternetConnectionStatus {

    public static bool IsInternetConnection() {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
