// Stand-in for the Android in-app billing plugin's event manager.
using System;
using System.Collections;
using UnityEngine;

public class IABAndroidManager : MonoBehaviour {
	public static event Action<bool> billingSupportedEvent;
	public static event Action<Hashtable> purchaseSignatureVerifiedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> confirmationFailedEvent;
	public static event Action<string, string> purchaseRefundedEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	// the billing service answers after the caller has started listening
	void Start() {
		if (billingSupportedEvent != null)
			billingSupportedEvent(true);
		Destroy(gameObject);
	}

	// every purchase is unpaid
	internal static void Raise(string productId, string developerPayload) {
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(productId, developerPayload);
	}
}
