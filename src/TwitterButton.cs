/*
 * Toggles the Twitter login on click, logging out when logged in and opening the login dialog
 * otherwise. The button text is kept at LOGOUT or Connect to match the login state, and it is
 * refreshed on enable, right after logout, and on each login result.
 */
using UnityEngine;

public class TwitterButton : MonoBehaviour {
	public UILabel ButtonStatusLabel;
	
	void Start(){
		TwitterAndroid.init ("<TWITTER_CONSUMER_KEY>", "<TWITTER_CONSUMER_SECRET>");
	}
	
	
	void OnClick(){
		if(TwitterAndroid.isLoggedIn()){
			Debug.Log("Logging Out");
			TwitterAndroid.logout();
			RefreshButtonLabel();
		}else{
			ConnectToTwitter();
		}
	}
	
	void OnEnable(){
		RefreshButtonLabel();
		TwitterAndroidManager.loginDidSucceedEvent += OnTwitterLoginSucceed;
		TwitterAndroidManager.loginDidFailEvent	+= OnTwitterLoginFailed;
	}
	
	void OnDisable(){
		TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterLoginSucceed;
		TwitterAndroidManager.loginDidFailEvent	-= OnTwitterLoginFailed;
	}

	
	void ConnectToTwitter(){
		TwitterAndroid.showLoginDialog();
	}
	
	void OnTwitterLoginSucceed()
	{
		RefreshButtonLabel();
	}
	
	/// <summary>
	/// Two overloads share this name, and the event subscription binds to whichever one matches the
	/// event's delegate type.
	/// </summary>
	void OnTwitterLoginSucceed (string username)
	{
		// you can now use the TwitterAPI
		RefreshButtonLabel();
	}
	
	void OnTwitterLoginFailed (string error)
	{
		RefreshButtonLabel();
	}

	void RefreshButtonLabel(){
		if(TwitterAndroid.isLoggedIn()){
			ButtonStatusLabel.text = "LOGOUT";	
		}else{	
			ButtonStatusLabel.text = "Connect";	
		}
	}
}
