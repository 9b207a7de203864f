/*
 * Holds inspector-set price lists for headquarters items and the current step index into each. The
 * doubleCoins, freeMoney and heal indices live on this component and are zeroed by ResetSettings.
 * empIndex and flashIndex instead read and write the save data, so they persist across sessions
 * and ResetSettings leaves them alone.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings for headquarters
/// </summary>
public class HQPreferences : Singleton<HQPreferences>{

    public int doubleCoinsIndex;
    public int freeMoneyIndex;
    public int healIndex;

    public List<CurrencySettings> doubleCoinsSettings = new List<CurrencySettings>();
    public List<FreeMoneySettings> freeMoneySettings = new List<FreeMoneySettings>();
    public List<CurrencySettings> empBombSettings = new List<CurrencySettings>();
    public List<CurrencySettings> flashSettings = new List<CurrencySettings>();
    public List<CurrencySettings> healSettings = new List<CurrencySettings>();

    public int empIndex {
        get {
            return Singleton<GameSettings>.Instance.data.empSettingsIndex;
        }
        set {
            Singleton<GameSettings>.Instance.data.empSettingsIndex = value;
        }
    }

    public int flashIndex {
        get {
            return Singleton<GameSettings>.Instance.data.flashSettingsIndex;
        }
        set {
            Singleton<GameSettings>.Instance.data.flashSettingsIndex = value;
        }
    }

    public void ResetSettings() {
        doubleCoinsIndex = 0;
        freeMoneyIndex = 0;
        healIndex = 0;
    }

    [System.Serializable]
    public class CurrencySettings {
        public Currency currency;
        public int value;
    }

    [System.Serializable]
    public class FreeMoneySettings {
        public int amount;
        /// <summary>
        /// Pairs a granted amount with the price charged for it.
        /// </summary>
        public CurrencySettings currencySettings;
    }
}
