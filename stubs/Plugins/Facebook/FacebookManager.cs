// Stand-in for the Android Facebook plugin's event manager.
using System;

public static class FacebookManager {
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<string> reauthorizationFailedEvent;

	internal static void Fail(bool login, string reason) {
		Action<string> e = login ? loginFailedEvent : reauthorizationFailedEvent;
		if (e != null)
			e(reason);
	}
}
