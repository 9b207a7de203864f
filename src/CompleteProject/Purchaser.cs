using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : Singleton<Purchaser>, IStoreListener
    {
        #region Public Fields

        /// <summary>
        /// Its price fields are rewritten in OnInitialized once store metadata arrives. Until then,
        /// price holds whatever was serialized.
        /// </summary>
        public List<IAPProduct> iapList;
        public List<CoinsProduct> coinsList;
        public List<ConsumablesProduct> consumablesList;

        #endregion Public Fields

        #region Structs

        [System.Serializable]
        public struct CoinsProduct
        {
            public string key;
            public int coins;
            public int money;
        }

        [System.Serializable]
        public struct ConsumablesProduct
        {
            public string key;
            public int priceMoney;
            public int flash;
            public int emp;
        }

        [System.Serializable]
        public struct IAPProduct
        {
            //Unity IAP config
            public string key;

            public string productNameApple;
            public string productNameGoogle;

            public int reward;
            public int rewardFlash;
            public int rewardEMP;

            //USD price string
            [HideInInspector]
            public string price;
            /// <summary>
            /// Whole dollars added to usdSpent and sent to analytics on each validated purchase.
            /// </summary>
            public int priceUSD;
        }

        #endregion Structs

        #region Other Fields

        // Unity IAP objects
        private static IStoreController m_StoreController;

        private static IExtensionProvider m_StoreExtensionProvider;

        private CrossPlatformValidator validator;

        #endregion Other Fields

        #region Private Methods

        private void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }

            // Built after InitializePurchasing is kicked off. That call is asynchronous, so the
            // validator exists before any ProcessPurchase callback can use it.
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.bundleIdentifier);
        }

        #endregion Private Methods

        #region Public Methods

        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier, associating the general identifier
            // with its store-specific identifiers.
            foreach (var product in iapList)
            {
                // Every product is registered as Consumable, so the store can sell the same item
                // again, and the rewards are granted on each purchase.
                builder.AddProduct(product.key, ProductType.Consumable, new IDs() {
               { product.productNameApple, AppleAppStore.Name },
               { product.productNameGoogle, GooglePlay.Name },
           });
            }
            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyProductID(string productId)
        {
            try
            {
                 // If Purchasing has been initialized ...
                 if (IsInitialized())
                {
                    // ... look up the Product reference with the general product identifier and the Purchasing
                    // system's products collection.
                    Product product = m_StoreController.products.WithID(productId);

                        // If the look up found a product for this device's store and that product is ready to be sold ...
                        if (product != null && product.availableToPurchase)
                        {
                                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                            // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed
                            // asynchronously.
                            m_StoreController.InitiatePurchase(product);
                        }
                        // Otherwise ...
                        else
                        {
                            // ... report the product look-up failure situation
                            Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                        }
                    }
                    // Otherwise ...
                    else
                    {
                        // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or
                        // retrying initialization.
                        Debug.Log("BuyProductID FAIL. Not initialized.");
                    }
                }
                catch (System.Exception e)
                {
                        // ... report the exception
                        Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
                    }
                }

        //  
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Set IAP
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;

            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
            //get iap prices from store
            for (int i = 0; i < iapList.Count; i++)
            {
                // Products the store did not return keep their inspector values, including an
                // empty price.
                Product p = m_StoreController.products.WithID(iapList[i].key);
                if (p != null)
                {
                    // IAPProduct is a struct, so list items cannot be edited in place. A full copy
                    // is built and written back with the localized price filled in.
                    IAPProduct iapProduct = new IAPProduct();

                    iapProduct.key = iapList[i].key;
                    iapProduct.productNameApple = iapList[i].productNameApple;
                    iapProduct.productNameGoogle = iapList[i].productNameGoogle;
                    iapProduct.reward = iapList[i].reward;
                    iapProduct.rewardEMP = iapList[i].rewardEMP;
                    iapProduct.rewardFlash = iapList[i].rewardFlash;
                    iapProduct.priceUSD = iapList[i].priceUSD;
                    iapProduct.price = p.metadata.localizedPriceString;

                    iapList[i] = iapProduct;
                }
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Receipts are validated and rewards granted only on these platforms. Elsewhere the
            // purchase is completed without any reward.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                try
                {
                    // On Google Play, result has a single product ID.
                    // On Apple stores, receipts contain multiple products.
                    IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
                    Debug.Log("Receipt is valid. Contents:");

                    // An Apple receipt can hold several products; the matched product is granted
                    // once for the purchase, whatever the number of receipt entries.
                    if (result.Length > 0)
                    {
                        foreach (var p in iapList)
                        {
                            // Ordinal match on the store's product id. Each non-matching item
                            // before a match logs FAIL, so this log does not mean the purchase
                            // failed.
                            if (string.Equals(args.purchasedProduct.definition.id, p.key, System.StringComparison.Ordinal))
                            {
                                if (p.reward > 0)
                                {
                                    Singleton<GameSettings>.Instance.data.money += p.reward;
                                    Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, p.reward);

                                    //update moneys UI
                                    Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
                                }
                                if (p.rewardEMP > 0)
                                {
                                    Singleton<GameSettings>.Instance.data.empCount += p.rewardEMP;
                                }
                                if (p.rewardFlash > 0)
                                {
                                    Singleton<GameSettings>.Instance.data.flashCount += p.rewardFlash;
                                }

                                // Credit and spend are saved together in one SaveAll before the
                                // sound and the UI, so a crash after this point does not lose the
                                // reward.
                                Singleton<GameSettings>.Instance.data.usdSpent += p.priceUSD;
                                Singleton<GameSettings>.Instance.SaveAll();

                                Analytics.Instance.logStoreEvent(p.key.ToString(), p.priceUSD);

                                Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Buy, 0f, 0f);
                                break;
                            }
                            else
                            {
                                Debug.Log("ProcessPurchase: FAIL");
                            }
                        }
                    }
                }
                catch (IAPSecurityException)
                {
                    Debug.Log("Invalid receipt, not unlocking content");
                    // An invalid receipt is still marked Complete, so the store will not redeliver
                    // it and no reward is granted.
                    return PurchaseProcessingResult.Complete;
                }
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }

        /// <summary>
        /// Spends in-game money on coins or consumables. The coin list is checked first, so a key
        /// present in both lists is always sold as coins. It returns false for an unknown key or
        /// when there is not enough money.
        /// </summary>
        public bool ConvertProductID(string productId)
        {
            //coins
            foreach (var p in coinsList)
            {
                if (string.Equals(productId, p.key, System.StringComparison.Ordinal))
                {
                    // BuyForPrice is assumed to deduct only on success. Rewards are granted only
                    // inside this branch.
                    if (Singleton<GameSettings>.Instance.BuyForPrice(Currency.money, p.money))
                    {
                        Singleton<GameSettings>.Instance.data.coins += p.coins;
                        // A running total of money converted, recorded separately from the coins
                        // received.
                        Singleton<GameSettings>.Instance.data.convertedMoney += p.money; //update local for rate of converting calculations
                        Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.SaveOrBuyMoney, p.money);
                        Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
                        Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);
                        Singleton<GameSettings>.Instance.SaveAll();
                        Analytics.Instance.logConvertEvent(p.key);
                        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Buy, 0f, 0f);

                        return true;
                    }
                    else
                    {
                        Debug.Log("NOT ENOUGH MONEY");
                        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Wrong, 0f, 0f);
                        return false;
                    }
                }
            }

            //consumables
            foreach (var p in consumablesList)
            {
                if (string.Equals(productId, p.key, System.StringComparison.Ordinal))
                {
                    if (Singleton<GameSettings>.Instance.BuyForPrice(Currency.money, p.priceMoney))
                    {
                        // The UI is refreshed before EMP and flash are added, so only money shown
                        // here reflects this purchase.
                        Singleton<UiManager>.Instance.menuBar.UpdateCoins(true, true);
                        Singleton<UiManager>.Instance.menuBar.UpdateMoney(true, true);

                        if (p.emp > 0)
                        {
                            Singleton<GameSettings>.Instance.data.empCount += p.emp;
                        }

                        if (p.flash > 0)
                        {
                            Singleton<GameSettings>.Instance.data.flashCount += p.flash;
                        }
                        Singleton<GameSettings>.Instance.SaveAll();
                        Analytics.Instance.logConvertEvent(p.key);
                        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Buy, 0f, 0f);

                        return true;
                    }
                    else
                    {
                        Debug.Log("NOT ENOUGH MONEY");
                        Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Wrong, 0f, 0f);
                        return false;
                    }
                }
            }
            return false;
        }

        #endregion Public Methods
    }
}
