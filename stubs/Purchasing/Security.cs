// Stand-in for Unity IAP's receipt validation (namespace UnityEngine.Purchasing.Security) and the generated
// GooglePlayTangle/AppleTangle classes. The stand-in holds no store key, so the validator never accepts a receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public string transactionID { get; private set; }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		/// <summary>Always throws: no receipt can be checked without the store's key.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("Receipt not accepted: the store stand-in has no key to check it with.");
		}
	}

	/// <summary>The game's obfuscated Google Play key: the stand-in holds none.</summary>
	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	/// <summary>The game's obfuscated Apple root certificate: the stand-in holds none.</summary>
	public static class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
