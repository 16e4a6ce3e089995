// Stand-in for the Android in-app billing plugin: billing is supported, purchases fail unpaid.
using UnityEngine;

public static class IABAndroid {
	public static void init(string publicKey) {
		GameObject go = new GameObject("IABAndroidManager");
		Object.DontDestroyOnLoad(go);
		go.AddComponent<IABAndroidManager>();
	}

	public static void stopBillingService() {
	}

	public static void purchaseProduct(string productId, string developerPayload) {
		Debug.Log("Billing: purchase " + productId);
		IABAndroidManager.Raise(productId, developerPayload);
	}
}
