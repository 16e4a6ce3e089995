/*
 * Posts the session score together with the player's own text. A click builds the message, rejects
 * it if it is over 140 characters, then posts to Twitter when logged in and to Facebook when a
 * session is valid. Results come back through the Twitter request events and the Facebook
 * completion handler, and each outcome is reported in a native OK dialog.
 */
using UnityEngine;


using LitJson;


public class PostBtnAction : MonoBehaviour {
	public UILabel ScoreLabel;
	public UIInput StatusInput;
	
	void OnEnable(){
		TwitterAndroidManager.requestSucceededEvent += OnTwitterRequestSucceeded;
		TwitterAndroidManager.requestFailedEvent	+= OnTwitterRequestFailed;
	}
	
	void OnDisable(){
		TwitterAndroidManager.requestSucceededEvent -= OnTwitterRequestSucceeded;
		TwitterAndroidManager.requestFailedEvent	-= OnTwitterRequestFailed;
	}
	
	void OnTwitterPostSucceeded()
	{
		Debug.Log("TwitterPost Success");
		DisplayAlert("Twitter Updated", "Your score has been posted to Twitter.");
	}
	
	void OnTwitterPostFailed(string failReason)
	{
		Debug.Log("TwitterPost Failed: " + failReason);
		DisplayAlert("Twitter Post Error", "There was an error posting your score to Twitter. Please try again.");
	}
	
	void OnTwitterRequestSucceeded( object response )
	{
		Debug.Log("TwitterPost Success");
		DisplayAlert("Twitter Updated", "Your score has been posted to Twitter.");
		ResultLogger.logObject( response );
	}
	
	void OnTwitterRequestFailed( string failReason )
	{
		Debug.Log("TwitterPost Failed: " + failReason);
		DisplayAlert("Twitter Post Error", "There was an error posting your score to Twitter. Please try again.");
	}


	void OnClick(){
		// An empty input falls back to a default line, so the length check always includes some
		// custom text.
		string customText = StatusInput.text.Length > 0 ? StatusInput.text : "Think you can do better?";
		string score = StatsMgr.Instance.score_Session.ToString();
		
		string msg = "I racked up " + score + " points in the Pelbevik Chopper. ";
		// The first part already ends in a space, so the two parts are joined by two spaces, and
		// both count toward the 140 limit.
		msg = msg + " " + customText;
	
		if(msg.Length <= 140){
			PostMessage(msg);
		}else{
			DisplayAlert("Status Message Too Long", "Your message must be 140 characters or less.");
		}
	}
	
	void PostMessage( string msgToPost ){
		bool networkConnection = false;
		bool fb = false;
		
		// Twitter and Facebook are checked independently, so both may receive the same message.
		if(TwitterAndroid.isLoggedIn()){
			networkConnection = true;
			TwitterAndroid.postUpdate(msgToPost);
		}
		
		if(FacebookAndroid.isSessionValid()){
			fb = true;
		}
		
		if(fb){
			networkConnection = true;
			

				Debug.Log("postMsg: " + msgToPost);
				string link = "http://www.fuelstation.example/Apps";
				string linkName = "Pelbevik Apps";
				string imageUrl = "http://assets.helicoptergame.example/chopper_128.png";
				string description = "Pelbevik Express";
				Facebook.instance.postMessageWithLinkAndLinkToImage(msgToPost, link, linkName, imageUrl, description, completionHandler);


		}
		
		// The no-connection alert appears only when neither service was available.
		if (!networkConnection){
			DisplayAlert("Check connection", "Unable to post your status. Please check your connections.");
		}
	}
	
	
	void completionHandler(string error, object result) {
		// A null error means the post succeeded.
		if (error != null) {
			ResultLogger.logObject(error);
			DisplayAlert("Facebook Error", "There was an error posting your score to Facebook. Please try again.");
		} else {
    		ResultLogger.logObject(result);
			DisplayAlert("Facebook Updated", "Your score has been posted to your Facebook timeline.");
		}
	}
	
	void DisplayAlert(string alertTitle, string alertMsg){
		NativeDialogs.Instance.ShowMessageBox(alertTitle, alertMsg, new[] {"OK"}, b => {
		});
	}
}
