/*
 * Sells three coin bundles through Google Play in-app billing. Each public Purchase method passes
 * an id such as IAP_COINS_3000 to RequestProductData. That method marks the bundle in one of three
 * flags and starts the purchase, sending the id as the developer payload. purchaseSucceededEvent
 * later credits coins from that payload, or from the flags for test purchases. Purchases are
 * refused until billingSupportedEvent reports support, and the failure, cancel and
 * confirmation-failure events each show a native dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PurchaseMgr : MonoBehaviour {
	public bool debugTestPurchases;
	private bool canMakePayments;
	
	private bool purchased3000;
	private bool purchased7000;
	private bool purchased30000;
	

	
	void Awake(){
		// Test purchases follow the build type: when Globals.Instance exists, debugTestPurchases
		// is overwritten with isDevBuild, whatever the inspector set.
		if(Globals.Instance && Globals.Instance.isDevBuild != debugTestPurchases){ 
			debugTestPurchases = Globals.Instance.isDevBuild;
		}
		//let's init billing now
		string key = @"<GOOGLE_PLAY_LICENSE_PUBLIC_KEY>";
        IABAndroid.init(key);
	}
	
	void OnApplicationQuit(){
        IABAndroid.stopBillingService();
	}
	
	//Attaching all events we need
	void OnEnable(){
		IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
		IABAndroidManager.confirmationFailedEvent += confirmationFailedEvent;
		IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
	}
	
	
	void OnDisable(){
		IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
		IABAndroidManager.confirmationFailedEvent -= confirmationFailedEvent;
		IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
	}
	
	// Use this for initialization
	void Start () {
		// Start reads Globals.Instance without a null check. This repeat turns test purchases off
		// in a release build even if Globals was absent during Awake.
		if(!Globals.Instance.isDevBuild && debugTestPurchases){
			debugTestPurchases = false;	
		}
		
		GetProducts();	
	}
	
	void GetProducts(){
		
	}
	
	/// <summary>
	/// Adds to the wallet and then calls UpdateStats_AllTime, which also happens when the amount is
	/// 0.
	/// </summary>
	void AddCoins(int coinAmount){
		StatsMgr.Instance.coins_Wallet += coinAmount;
		StatsMgr.Instance.UpdateStats_AllTime();
	}
	
	
	public void PurchaseProduct3000(){
		RequestProductData("IAP_COINS_3000", 1);
	}
	
	public void PurchaseProduct7000(){
		RequestProductData("IAP_COINS_7000", 1);
	}
	
	public void PurchaseProduct30000(){
		RequestProductData("IAP_COINS_30000", 1);
	}
	
	void RequestProductData(string productIdentifier, int quantity){
		Debug.Log("Android: Purchasing attempt: productIdentifier: " + productIdentifier + ", canMakePayments: " + canMakePayments + ", debugTestPurchases: " + debugTestPurchases);
		
		// canMakePayments starts false and is set only by billingSupportedEvent, so requests made
		// before that event are only logged as errors.
		if(canMakePayments){
			// All three flags are cleared first, so only the bundle being bought is marked.
			purchased3000 = purchased7000 = purchased30000 = false;
			//let's check what product we are trying to buy
			int coinBundle = System.Convert.ToInt32(productIdentifier.Split('_')[2]);
			if(coinBundle == 3000) { purchased3000 = true; } 
			else if(coinBundle == 7000) { purchased7000 = true; } 
			else if(coinBundle == 30000) { purchased30000 = true; }

			
			//initiate purchase
			if(debugTestPurchases){
                // Test mode buys the test product android.test.purchased but still passes the real
                // id as the payload.
                IABAndroid.purchaseProduct("android.test.purchased", productIdentifier);
            }else{
                // Live ids are lowercased, e.g. iap_coins_3000, while the payload keeps the
                // original case.
                IABAndroid.purchaseProduct(productIdentifier.ToLower(), productIdentifier);
            }
            
		}else{
			ShowPurchaseErrorUI("canMakePayments: " + canMakePayments + " (Why you no have purchase permission!?)");
		}
	}
	

	IEnumerator WaitForResponseAndPurchaseProduct(string productIdentifier, int quantity){
		yield break;

	}
	


	void RestorePreviousTransactions(){
		
	}
	
	void ValidateReceipt(string transactionReceipt){
		
	}
	
	
	void ShowPurchaseErrorUI(string error){
		Debug.Log("Purchase error: " + error);
	}
	
	
	
	void billingSupportedEvent (bool isSupported) {
		Debug.Log("Android: billingSupportedEvent: " + isSupported);
		canMakePayments = isSupported;
	}
	
	void purchaseSignatureVerifiedEvent(Hashtable payload){
		string signedData = payload["signedData"].ToString();
		string signature = payload["signature"].ToString();
		Debug.Log("Android: purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
	}
	
	void purchaseSucceededEvent(string productId, string developerPayload){
		Debug.Log("Android: purchaseSucceededEvent: " + productId + ", payload: " + developerPayload);
		// Test purchases are credited from the flags RequestProductData set, because the product
		// id is the test product. Live purchases parse the count from the payload, so
		// IAP_COINS_30000 gives 30000, and a payload without "coins" credits 0.
		int coinsToAdd = 0;
		//let's see which one the user bought and add the associated coins.
		if(debugTestPurchases){
			//test purchases just give coins depending on what we should have purchased
			if(purchased3000){ coinsToAdd = 3000; }
			// Only one flag can be set at a time, so the order of these checks does not change the
			// result.
			if(purchased7000){ coinsToAdd = 7000; }
			if(purchased30000){ coinsToAdd = 30000; }
		}else{
			//check what we purchased
			if(developerPayload.ToLower().Contains("coins")){
				coinsToAdd = System.Convert.ToInt32(developerPayload.Split('_')[2]);
			}
		}
		
		AddCoins(coinsToAdd);

		//reset flags
		purchased3000 = purchased7000 = purchased30000 = false;
	}
	
	void purchaseCancelledEvent(string productId, string developerPayload){
		
		string msg =  "You will not be charged.";
		
		NativeDialogs.Instance.ShowMessageBox("Purchase canceled", msg, new[] {"OK"}, button => {
		});
		
		Debug.Log("Android: purchaseCancelledEvent: " + productId + ", payload: " + developerPayload);
	}
	
	void confirmationFailedEvent(string productId, string developerPayload){
		string msg =  "Unable to reach verification server; you have not been charged. Please verify network connection and/or try again later.";
		
		NativeDialogs.Instance.ShowMessageBox("Error", msg, new[] {"OK"}, button => {
		});
		
		Debug.Log("Android: confirmationFailedEvent: " + productId + ", payload: " + developerPayload);
	}
	
	void purchaseRefundedEvent(string productId, string developerPayload){
		Debug.Log("Android: purchaseRefundedEvent: " + productId + ", payload: " + developerPayload);
	}
	
	void purchaseFailedEvent(string productId, string developerPayload) {
		string msg =  "Purchase failed; you have not been charged. Please try again later.";
		
		NativeDialogs.Instance.ShowMessageBox("Error", msg, new[] {"OK"}, button => {
		});
		
		Debug.Log("Android: purchaseFailedEvent: " + productId + ", payload: " + developerPayload);
	}
	
	void transactionsRestoredEvent(){
		Debug.Log("Android: transactionsRestoredEvent");
	}
	
	void transactionRestoreFailedEvent(string error){
		Debug.Log("Android: transactionRestoreFailedEvent: " + error);
	}
}
