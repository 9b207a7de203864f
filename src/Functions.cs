using System.Globalization;
using UnityEngine;

/// <summary>
/// Display formats and small helpers shared by the UI.
/// </summary>
public static class Functions {

    private static readonly NumberFormatInfo spaced = new NumberFormatInfo { NumberGroupSeparator = " " };

    /// <summary>
    /// Coins and money with thousands split by spaces: 12500 gives "12 500".
    /// </summary>
    public static string GetCurrencyFormat(int value) {
        return value.ToString("#,0", spaced);
    }

    /// <summary>
    /// Plain numbers with thousands split by commas: 12500 gives "12,500".
    /// </summary>
    public static string GetNumberFormat(int value) {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Keeps target (centre anchors and pivot) inside an area of areaWidth x areaHeight centred
    /// on its parent, leaving the given margins.
    /// </summary>
    public static void ScreenEdgeLimiter(float areaWidth, float areaHeight, RectTransform target, float left, float right, float top, float bottom) {
        float x = (areaWidth - target.sizeDelta.x) / 2f, y = (areaHeight - target.sizeDelta.y) / 2f;
        Vector2 position = target.anchoredPosition;
        target.anchoredPosition = new Vector2(System.Math.Clamp(position.x, left - x, x - right), System.Math.Clamp(position.y, bottom - y, y - top));
    }

    /// <summary>
    /// Opens the game's page in the Android store.
    /// </summary>
    public static void RateGame() {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }

    /// <summary>
    /// Asks the OS, through the notification plugin, for permission to show local notifications.
    /// </summary>
    public static void RegisterForNotifications() {
        Notifications.RequestPermission();
    }
}
