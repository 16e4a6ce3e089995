// Stand-in for the Android Twitter plugin's event manager.
using System;

public static class TwitterAndroidManager {
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> requestFailedEvent;

	internal static void Fail(bool login, string reason) {
		Action<string> e = login ? loginDidFailEvent : requestFailedEvent;
		if (e != null)
			e(reason);
	}
}
