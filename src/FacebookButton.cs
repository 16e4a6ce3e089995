/*
 * Runs a three-step connection flow on one button. With no valid session a click logs in; with a
 * session but no publish permission it asks for publish permissions; with both it logs out. The
 * login and reauthorization callbacks update canPublish and foundError, and RefreshButtonLabel
 * maps the same session checks, plus any error, to the button's text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class FacebookButton : MonoBehaviour {
	public UILabel ButtonStatusLabel;
	private bool canPublish;
	private bool foundError;
	
	void Start () {
		FacebookAndroid.init();
	}
	
	//Attaching all events we need
	void OnEnable(){
		FacebookManager.sessionOpenedEvent += OnFacebookLoginSucceed;
		FacebookManager.loginFailedEvent += OnFacebookLoginFailed;
		
		FacebookManager.reauthorizationSucceededEvent += OnReAuthSucceed;
		FacebookManager.reauthorizationFailedEvent += OnReAuthFailed;
	}
	
	void OnDisable(){
		FacebookManager.sessionOpenedEvent -= OnFacebookLoginSucceed;
		FacebookManager.loginFailedEvent -= OnFacebookLoginFailed;
		
		FacebookManager.reauthorizationSucceededEvent -= OnReAuthSucceed;
		FacebookManager.reauthorizationFailedEvent -= OnReAuthFailed;
	}
	
	void OnClick(){
		bool isToken = FacebookAndroid.isSessionValid();
		Debug.Log("Session valid: " + isToken + " publish: " + canPublish);
		
		if(isToken && canPublish){
			Debug.Log("click3");
			FacebookAndroid.logout();
			// Logout is not reported through a subscribed event, so the logout handler is called
			// directly to reset canPublish and the label.
			OnFacebookDidLogout();
		}else if(isToken && !canPublish){
			Debug.Log("click2");
			FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions", "manage_friendlists" }, FacebookSessionDefaultAudience.EVERYONE);
		}else{
			Debug.Log("click1");
			FacebookAndroid.login();	
		}
	}
	
	void OnFacebookLoginSucceed(){
		Debug.LogWarning("OnFacebookLoginSucceed");
		foundError = false;
		RefreshPermissions();
		RefreshButtonLabel();
	}
	
	void OnFacebookLoginFailed(string error){
		Debug.Log("OnFacebookLoginFailed: " + error);
		foundError = true;
		RefreshButtonLabel();
	}
	
	void OnReAuthSucceed(){
		Debug.LogWarning("OnReAuthSucceed");	
		canPublish = true;
		foundError = false;
		RefreshButtonLabel();
	}
	
	void OnReAuthFailed(string error){
		Debug.Log("OnReAuthFailed: " + error);
		foundError = true;
		RefreshButtonLabel();
	}
	
	void OnFacebookDidLogout(){
		Debug.Log("OnFacebookDidLogout: true");
		canPublish = false;
		RefreshButtonLabel();
	}
	
	void RefreshPermissions(){
		List<object> permissions = FacebookAndroid.getSessionPermissions();
		Debug.Log("granted permissions: " + permissions.Count);
		
		// Each permission is cast to string. This loop only ever sets canPublish and never clears
		// it, so a session without publish_actions leaves any earlier true value in place.
		foreach (string perm in permissions) {
			Debug.Log("perm: " + perm);
			if(perm.Contains("publish_actions")){
				canPublish = true;
				foundError = false;
			}
		}
	}
	
	
	void RefreshButtonLabel(){
		bool isToken = FacebookAndroid.isSessionValid();
		
		// An error takes priority over session state, so a failed login or reauthorization shows
		// RETRY until a later success clears it.
		if(foundError){
			ButtonStatusLabel.text = "RETRY";	
		}else if(isToken && canPublish){
			ButtonStatusLabel.text = "LOGOUT";	
		}else if(isToken && !canPublish){
			ButtonStatusLabel.text = "Step 2";	
		}else{
			ButtonStatusLabel.text = "Connect";	
		}
	}
}
