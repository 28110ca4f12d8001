// Stand-in for the store behind Unity IAP (namespace UnityEngine.Purchasing). It answers unpaid: a purchase fails
// unless a test's own call has made that product pay with SetPaid, which holds for the next purchase of it only.
// A paid purchase hands over a Unity IAP style receipt {Store,TransactionID,Payload} whose Payload is
// {json,signature} and json {orderId,packageName,productId,purchaseTime,purchaseState,purchaseToken}.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        static readonly Dictionary<string, string> _paid = new Dictionary<string, string>();

        // Makes the next purchase of productId pay with this receipt (or a new one); returns the receipt.
        public static string SetPaid(string productId, string receipt = null)
        {
            if (receipt == null)
            {
                string token = Guid.NewGuid().ToString("N");
                string json = JsonConvert.SerializeObject(new
                {
                    orderId = "GPA." + token.Substring(0, 16), packageName = Application.identifier, productId,
                    purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = token
                });
                string payload = JsonConvert.SerializeObject(new { json, signature = "" });
                receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = token, Payload = payload });
            }
            _paid[productId] = receipt;
            return receipt;
        }

        public static void Purchase(string productId, Action<string> onPaid, Action<string> onFailed)
        {
            string receipt;
            if (productId != null && _paid.TryGetValue(productId, out receipt))
            {
                _paid.Remove(productId);
                Debug.Log("Store purchase paid " + productId);
                if (onPaid != null) onPaid(receipt);
                return;
            }
            Debug.Log("Store purchase failed " + productId + ": unpaid");
            if (onFailed != null) onFailed("unpaid");
        }
    }
}
