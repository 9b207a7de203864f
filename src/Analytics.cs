/*
 * Turns each game event into one line of text, the event name followed by its values, and passes
 * it to the private Log, whose only output is a Debug.Log line with an "Analytics: " prefix.
 */
using UnityEngine;

/// <summary>
/// Logs the game's analytics events with their values.
/// </summary>
public class Analytics : Singleton<Analytics> {

    public void logStartEvent() { Log("start"); }

    public void logCloseEvent() { Log("close"); }

    public void logScreenEvent(string screen) { Log("screen " + screen); }

    public void logTutorialEvent(TutorialManager.State state) { Log("tutorial " + state); }

    public void logLevelDoneEvent() { Log("level done"); }

    public void logInjureEvent(string injureType) { Log("injure " + injureType); }

    public void logDeathEvent(string deathType) { Log("death " + deathType); }

    /// <summary>
    /// Reads the rank from the save at the moment of the call, so it logs the rank as it stands
    /// then.
    /// </summary>
    public void logRankEvent() { Log("rank " + GameSettings.Instance.data.rank); }

    public void logControlEvent() { Log("control dpad " + GameSettings.Instance.data.options.dpad); }

    /// <summary>
    /// Prices print before the currency, and the enum prints by name: item "suit", coins, 100 gives
    /// "purchase suit 100 coins".
    /// </summary>
    public void logPurchaseEvent(string item, Currency currency, int price) { Log("purchase " + item + " " + price + " " + currency); }

    public void logQuestEvent(string quest) { Log("quest " + quest); }

    public void logQuestEvent(string quest, Currency currency, int price) { Log("quest " + quest + " " + price + " " + currency); }

    public void logStoreEvent(string productKey, int priceUSD) { Log("store " + productKey + " " + priceUSD + " USD"); }

    public void logConvertEvent(string productKey) { Log("convert " + productKey); }

    public void logPopupEvent(string popup) { Log("popup " + popup); }

    private static void Log(string text) {
        Debug.Log("Analytics: " + text);
    }
}
