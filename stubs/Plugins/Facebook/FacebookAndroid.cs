// Stand-in for the Android Facebook plugin: no session ever opens; logins and re-authorisations fail.
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience {
	EVERYONE
}

public static class FacebookAndroid {
	public static void init() {
	}

	/// <summary>
	/// This stub always returns false, while the real plugin reports whether a Facebook session is
	/// actually open.
	/// </summary>
	public static bool isSessionValid() {
		return false;
	}

	public static void login() {
		Debug.Log("Facebook: login refused");
		FacebookManager.Fail(true, "Facebook sign-in is not available");
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience) {
		Debug.Log("Facebook: re-authorisation refused");
		FacebookManager.Fail(false, "no open session");
	}

	public static void logout() {
	}

	public static List<object> getSessionPermissions() {
		return new List<object>();
	}
}
