// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): it fails closed, as the game holds no store public key to check a receipt under.
using System;

namespace UnityEngine.Purchasing.Security {
	public class IAPSecurityException : Exception {
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt {
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt {
		public string productID { get; }
		public DateTime purchaseDate { get; }
		public string transactionID { get; }
		public string purchaseToken { get; }
	}

	public class CrossPlatformValidator {
		readonly byte[] googlePublicKey;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) {
			this.googlePublicKey = googlePublicKey;
		}

		// Without the store's public key no receipt can be proven genuine, so each is refused.
		public IPurchaseReceipt[] Validate(string unityIAPReceipt) {
			if (googlePublicKey.Length == 0) {
				throw new IAPSecurityException("No Google Play public key: the receipt cannot be verified");
			}
			throw new IAPSecurityException("Receipt signatures are not checked by this stand-in");
		}
	}
}
