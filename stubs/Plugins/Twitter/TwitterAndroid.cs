// Stand-in for the Android Twitter plugin: never signed in; logins and posts fail.
using UnityEngine;

public static class TwitterAndroid {
	public static void init(string consumerKey, string consumerSecret) {
	}

	public static bool isLoggedIn() {
		return false;
	}

	public static void logout() {
	}

	public static void showLoginDialog() {
		Debug.Log("Twitter: login refused");
		TwitterAndroidManager.Fail(true, "Twitter sign-in is not available");
	}

	public static void postUpdate(string status) {
		Debug.Log("Twitter: post refused: " + status);
		TwitterAndroidManager.Fail(false, "not signed in");
	}
}
