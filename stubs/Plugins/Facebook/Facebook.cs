// Stand-in for the Facebook plugin's Graph API object: every post is refused.
using System;
using UnityEngine;

public class Facebook {
	public static readonly Facebook instance = new Facebook();

	public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler) {
		Debug.Log("Facebook: post refused: " + message);
		completionHandler("not signed in", null);
	}
}
