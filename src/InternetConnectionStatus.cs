using System.Net.NetworkInformation;

/// <summary>
/// Tells whether the device has a network connection.
/// </summary>
public static class InternetConnectionStatus {

    public static bool IsInternetConnection() {
        return NetworkInterface.GetIsNetworkAvailable();
    }
}
