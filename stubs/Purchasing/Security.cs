// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): a Google Play receipt passes only with a valid signature under the store's public key.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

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
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public string purchaseToken { get; private set; }

		public GooglePlayReceipt(string productID, string transactionID, string purchaseToken, DateTime purchaseDate) {
			this.productID = productID;
			this.transactionID = transactionID;
			this.purchaseToken = purchaseToken;
			this.purchaseDate = purchaseDate;
		}
	}

	public class CrossPlatformValidator {
		readonly byte[] googlePublicKey;

		// Only Google Play receipts are checked here; Apple receipts are not supported by this stand-in.
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) {
			this.googlePublicKey = googlePublicKey;
		}

		// Throws IAPSecurityException for any receipt it cannot prove genuine.
		public IPurchaseReceipt[] Validate(string unityIAPReceipt) {
			string store, json, signature;
			try {
				using (var receipt = JsonDocument.Parse(unityIAPReceipt))
				using (var payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString())) {
					store = receipt.RootElement.GetProperty("Store").GetString();
					json = payload.RootElement.GetProperty("json").GetString();
					signature = payload.RootElement.GetProperty("signature").GetString();
				}
			} catch (Exception e) {
				throw new IAPSecurityException("Malformed receipt: " + e.Message);
			}
			if (store != "GooglePlay") {
				throw new IAPSecurityException("Store not supported: " + store);
			}
			if (googlePublicKey == null || googlePublicKey.Length == 0) {
				throw new IAPSecurityException("No Google Play public key: the receipt cannot be verified");
			}
			try {
				using (var rsa = RSA.Create()) {
					rsa.ImportSubjectPublicKeyInfo(googlePublicKey, out _);
					if (!rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1)) {
						throw new IAPSecurityException("Invalid signature");
					}
				}
				using (var purchase = JsonDocument.Parse(json)) {
					var p = purchase.RootElement;
					return new IPurchaseReceipt[] {
						new GooglePlayReceipt(p.GetProperty("productId").GetString(), p.GetProperty("orderId").GetString(), p.GetProperty("purchaseToken").GetString(),
							DateTimeOffset.FromUnixTimeMilliseconds(p.GetProperty("purchaseTime").GetInt64()).UtcDateTime)
					};
				}
			} catch (Exception e) when (!(e is IAPSecurityException)) {
				throw new IAPSecurityException("Receipt not verified: " + e.Message);
			}
		}
	}
}
