// Stands in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): accepts only the stand-in store's own receipts.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security {
    public interface IPurchaseReceipt { }
    public class IAPSecurityException : Exception { public IAPSecurityException(string message) : base(message) { } }

    // Generated key holders in a real project; the stand-in has no key to hold.
    public static class GooglePlayTangle { public static byte[] Data() => Array.Empty<byte>(); }
    public static class AppleTangle { public static byte[] Data() => Array.Empty<byte>(); }

    public class CrossPlatformValidator {
        class Receipt : IPurchaseReceipt { }
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string receipt) {
            Debug.Log("IAP: Validate " + receipt);
            Dictionary<string, string> r = null;
            try { r = JsonSerializer.Deserialize<Dictionary<string, string>>(receipt); } catch (Exception) { }
            if (r == null || !r.TryGetValue("Store", out string store) || store != StandInStore.Name
                || !r.TryGetValue("TransactionID", out string id) || !StandInStore.issued.Contains(id))
                throw new IAPSecurityException("Receipt not issued by " + StandInStore.Name);
            return new IPurchaseReceipt[] { new Receipt() };
        }
    }
}
