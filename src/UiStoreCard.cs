using UnityEngine;

/// <summary>
/// Карточка магазина.
/// </summary>
public class UiStoreCard : UiCard
{
    public enum Type { Coins, Money, ConvertGear, InAppGear }

    /// <summary>
    /// Тип карточки.
    /// </summary>
    private Type type;
    /// <summary>
    /// Награда.
    /// </summary>
    private int reward;
    /// <summary>
    /// Цена карточки.
    /// </summary>
    private int price;

    /// <summary>
    /// Идентификатор карточки.
    /// </summary>
    public string key;
    /// <summary>
    /// Текст с количеством игровой валюты на карточке.
    /// </summary>
    public UnityEngine.UI.Text rewardText;
    /// <summary>
    /// Текст с ценой покупки.
    /// </summary>
    public UnityEngine.UI.Text priceText;

    /// <summary>
    /// Инициализация карточки сообщением об отсутствии цен.
    /// </summary>
    public void Init()
    {
        // Only the price text is set; the type keeps its last value, Coins by default.
        priceText.text = "N/A";
    }

    /// <summary>
    /// Инициализация карточки для коинов.
    /// </summary>
    public void InitCoins(int price, int reward)
    {
        // The price and reward arguments are only displayed and never stored, so the card's fields
        // keep their defaults.
        type = Type.Coins;
        rewardText.text = Functions.GetCurrencyFormat(reward);
        priceText.text = Functions.GetCurrencyFormat(price);
    }

    /// <summary>
    /// Инициализация карточки для денег.
    /// </summary>
    public void InitMoney(string price, int reward)
    {
        type = Type.Money;
        rewardText.text = Functions.GetCurrencyFormat(reward);
        priceText.text = price;
    }

    /// <summary>
    /// Инициализация карточки оффлайн-версии.
    /// </summary>
    public void OfflineInitMoney(int reward)
    {
        // The price label is left unchanged while offline.
        type = Type.Money;
        rewardText.text = Functions.GetCurrencyFormat(reward);
    }

    /// <summary>
    /// Инициализация карточки для обмена.
    /// </summary>
    public void InitConvertGear(int priceMoney)
    {
        type = Type.ConvertGear;
        priceText.text = Functions.GetCurrencyFormat(priceMoney);
    }

    /// <summary>
    /// Инициализация карточки.
    /// </summary>
    public void InitInAppGear(string price)
    {
        type = Type.InAppGear;
        priceText.text = price;
    }

    #region Buttons Handlers

    /// <summary>
    /// Обработчик кнопки покупки с карточки.
    /// </summary>
    public void ExecuteButtonPay()
    {
        CompleteProject.Purchaser purchaser = Singleton<CompleteProject.Purchaser>.Instance;

        // Every case waits for the store to finish loading, so taps before then do nothing.
        switch (type)
        {
		    case Type.Coins:
                if (Singleton<UiManager>.Instance.screenStore.isLoaded)
                {
                    // Coin packs are bought with in-game money by conversion; a failed conversion
                    // switches the store to the money tab.
                    if (!purchaser.ConvertProductID(key))
                    {
					    Singleton<UiManager>.Instance.screenStore.ExecuteToggleMoney();
                    }
                }
			    break;
		    case Type.Money:
                if (Singleton<UiManager>.Instance.screenStore.isLoaded)
                {
				    // Money and in-app gear go through a real purchase by product key, so the key
				    // must match a configured product id.
				    purchaser.BuyProductID(key);
                }
			    break;
		    case Type.ConvertGear:
                if (Singleton<UiManager>.Instance.screenStore.isLoaded)
                {
                    if (!purchaser.ConvertProductID(key))
                    {
					    Singleton<UiManager>.Instance.screenStore.ExecuteToggleMoney();
                    }
                }
			    break;
		    case Type.InAppGear:
                if (Singleton<UiManager>.Instance.screenStore.isLoaded)
                {
				    purchaser.BuyProductID(key);
                }
			    break;
        }
    }

    #endregion Buttons Handlers
}
