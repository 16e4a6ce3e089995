using UnityEngine;
using System.Collections;

public class BuyToyPanelControl : MonoBehaviour {
	public UILabel ToyDesc;
	public UIButton BuyButton;
	
	string availableMsg = "This year's Pelbevik Toy Truck is a sleek, powerful Helicopter with a rugged Rescue inside. Trigger the Helicopter's lights, rotors and realistic sounds. Then open the hatch to unleash the Rescue.";
	string unavailableMsg = "We're sorry - this year's Pelbevik Toy Truck is no longer available online.";
	
	public string STATUS_URL = "https://toystatus.example/API/ToyStatus";
	string DEV_ID = "YOUR_DEV_ID";
	string API_KEY = "YOUR_API_KEY";
	
	void Start () {	
		
		StartCoroutine(CheckOnline());
	}
	
	IEnumerator CheckOnline () {
		string apiParam = "?APIKey=" + API_KEY;
		// The random value is 0 to 123455 and is sent both as Rand and inside the hash.
		string randString = Random.Range(0, 123456).ToString();
		string randParam = "&Rand=" + (randString);
		// The MD5 input is the dev ID, API key and random value joined in this order. Reordering
		// them changes the hash.
		string preHashString = DEV_ID + API_KEY + randString;
		string hashString = Globals.Md5Sum(preHashString);
		string hashParam = "&Hash=" + hashString;
		string statusURL = STATUS_URL + apiParam + randParam + hashParam;
	
		
		WWW www = new WWW(statusURL);
		yield return www;
		
		if(!string.IsNullOrEmpty(www.text)) {
			string statusResponse = www.text;
			
			string devAuth = null;
			string toyStatus = null;
			try {
				LitJson.JsonData jsonObj = LitJson.JsonMapper.ToObject(statusResponse);
				devAuth = jsonObj["DeveloperAuthentication"].ToString();
				toyStatus = jsonObj["ToyStatus"].ToString();
			} catch (System.Exception) {
				// A body that is not the service's JSON leaves both fields unset.
			}
			
			// The toy is shown only when both fields match exactly as the strings "TRUE" and "1".
			// Anything else, an unreadable body too, shows the unavailable text and removes the Buy
			// button for good.
			bool displayToy = (devAuth == "TRUE" && toyStatus == "1");
			
			if(displayToy) {
				ToyDesc.text = availableMsg;
			}
			else {
				ToyDesc.text = unavailableMsg;
				
				Destroy(BuyButton.gameObject);
			}
		}
	}
}
