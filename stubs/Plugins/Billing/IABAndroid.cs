// Stand-in for the Android in-app billing plugin: billing is supported, purchases fail unpaid.
using UnityEngine;

public static class IABAndroid {
	static bool succeedNext;

	public static void init(string publicKey) {
		GameObject go = new GameObject("IABAndroidManager");
		Object.DontDestroyOnLoad(go);
		go.AddComponent<IABAndroidManager>();
	}

	public static void stopBillingService() {
	}

	// for tests only: the next purchase is paid
	public static void SucceedNextPurchase() {
		succeedNext = true;
	}

	public static void purchaseProduct(string productId, string developerPayload) {
		Debug.Log("Billing: purchase " + productId);
		bool paid = succeedNext;
		succeedNext = false;
		IABAndroidManager.Raise(productId, developerPayload, paid);
	}
}
