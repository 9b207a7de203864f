// Stands in for Unity IAP (UnityEngine.Purchasing): a local store that answers at once and pays only when a test asks it to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing {
    public interface IPurchasingModule { }
    public interface IExtensionProvider { }
    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }
    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { UserCancelled }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    /// <summary>Store name -> that store's product id.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>> {
        internal readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
            // The device is Android, so the Google Play id is the store-specific one.
            storeIDs.ids.TryGetValue(GooglePlay.Name, out string storeId);
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeId ?? id } });
            return this;
        }
    }

    public class ProductDefinition { public string id, storeSpecificId; }
    // The stand-in store knows no prices; like Unity's own fake store it quotes $0.01.
    public class ProductMetadata { public string localizedPriceString = "$0.01"; }
    public class Product {
        /// <summary>
        /// Every product can be bought here; in Unity IAP this flag comes from the store.
        /// </summary>
        public bool availableToPurchase = true;
        public string receipt;
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
    }
    public class ProductCollection {
        internal readonly List<Product> all;
        internal ProductCollection(List<Product> all) { this.all = all; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }
    public class PurchaseEventArgs {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    public static class UnityPurchasing {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            Debug.Log("IAP: Initialize " + string.Join(", ", builder.products.Select(p => p.definition.id)));
            StandInStore store = new StandInStore(listener, new ProductCollection(builder.products));
            // Unity IAP initializes asynchronously and may call OnInitializeFailed instead; here
            // OnInitialized always comes at once, before Initialize returns.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The stand-in store. A purchase is cancelled unless a test set PayNext (good for one purchase).</summary>
    public class StandInStore : IStoreController, IExtensionProvider {
        public const string Name = "StandInStore";
        public static bool PayNext;
        internal static readonly HashSet<string> issued = new HashSet<string>();
        readonly IStoreListener listener;
        public ProductCollection products { get; }
        internal StandInStore(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

        public void InitiatePurchase(Product product) {
            Debug.Log("IAP: InitiatePurchase " + product.definition.id + (PayNext ? " (paid)" : " (not paid)"));
            if (!PayNext) { listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); return; }
            PayNext = false;
            string transaction = "T" + (issued.Count + 1);
            issued.Add(transaction);
            // The receipt holds Store, TransactionID and ProductId but no Payload, which Unity's
            // unified receipts carry.
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> {
                ["Store"] = Name, ["TransactionID"] = transaction, ["ProductId"] = product.definition.id });
            // A Pending answer is only logged: this store keeps no pending transaction to confirm
            // later, unlike Unity IAP.
            Debug.Log("IAP: ProcessPurchase -> " + listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }
    }
}
