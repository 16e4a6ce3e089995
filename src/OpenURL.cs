/*
 * Opens a configured link when clicked, preferring TargetURLAndroid when it is set, and logs the
 * chosen link to Flurry as a URLClick event. Awake sets isAndroid to true unconditionally, so
 * disableOnAndroid deactivates the whole object on wake, and the Android link is used whenever it
 * is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenURL : MonoBehaviour
{
	public string TargetURL;
	public string TargetURLAndroid;
	
	public bool disableOnAndroid;
	
	private bool isAndroid=false;
	
	void Awake()
	{
		isAndroid=true;
		
		if (isAndroid)
		{
			if (disableOnAndroid)
			{
				this.gameObject.SetActiveRecursively(false);
				return;
			}
		}	
	}
	
	void OnClick()
	{
		Application.OpenURL((isAndroid && !string.IsNullOrEmpty(TargetURLAndroid)) ? TargetURLAndroid : TargetURL);
		
		Dictionary<string, string> parms=new Dictionary<string, string>();
		parms.Add("target", (isAndroid && !string.IsNullOrEmpty(TargetURLAndroid)) ? TargetURLAndroid : TargetURL);
		FlurryBinding.logEventWithParameters("URLClick", parms, false);
	}
}
