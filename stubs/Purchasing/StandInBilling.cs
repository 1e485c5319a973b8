// Test-only switch of the Unity IAP stand-in (no part of Unity IAP): the only way a purchase can succeed.
// Never set by the game, the host or data.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	public static class StandInBilling
	{
		static readonly List<string> approvals = new List<string>();

		/// <summary>The next InitiatePurchase of this product id reaches ProcessPurchase with a receipt.</summary>
		public static void ApproveNextPurchase(string productId)
		{
			lock (approvals)
				approvals.Add(productId);
		}

		/// <summary>Drops approvals that no purchase used.</summary>
		public static void Reset()
		{
			lock (approvals)
				approvals.Clear();
		}

		internal static bool TakeApproval(string productId)
		{
			lock (approvals)
				return approvals.Remove(productId);
		}

		/// <summary>
		/// A receipt in Unity IAP's Google Play form: {"Store","TransactionID","Payload"}, the payload holding the
		/// purchase "json" and its "signature". The stand-in has no store key, so the signature is empty.
		/// </summary>
		internal static string MakeReceipt(Product product)
		{
			string purchase = JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "orderId", product.transactionID },
				{ "packageName", Application.identifier },
				{ "productId", product.definition.storeSpecificId },
				{ "purchaseTime", System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "purchaseToken", System.Guid.NewGuid().ToString("N") }
			});
			string payload = JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "json", purchase },
				{ "signature", string.Empty }
			});
			return JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "Store", "GooglePlay" },
				{ "TransactionID", product.transactionID },
				{ "Payload", payload }
			});
		}
	}
}
