/*
 * Listens for Steam microtransaction authorization, finalizes approved orders and otherwise shows
 * a cancelled notice.
 */
using Steamworks;
using UnityEngine;

class SteamIAPManager : MonoBehaviour {
	/// <summary>
	/// The callback is held in a field so it stays registered, and it is only created when Steam
	/// has initialized.
	/// </summary>
	protected Callback<MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;

	private void OnEnable() {
		if (SteamManager.Initialized) {
			m_MicroTxnAuthorizationResponse = Callback<MicroTxnAuthorizationResponse_t>.Create(OnIAPSubmitted);
		}
	}
	
	private void OnIAPSubmitted(MicroTxnAuthorizationResponse_t pCallback) {
		// A nonzero flag means the order was authorized.
		if (pCallback.m_bAuthorized != 0) {
			SteamIAP.FinalizeTransaction(pCallback.m_ulOrderID);
		} else {
			Notification.Create(Locale.Text("transaction.cancelled"), Notification.LifeTime.Short);
		}
	}
}
