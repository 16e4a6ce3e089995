// Stand-in for the Flurry analytics binding: prints what it is given.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryBinding {
	public static void startSession(string apiKey) {
		Debug.Log("Flurry: startSession " + apiKey);
	}

	public static void setSessionReportsOnCloseEnabled(bool enabled) {
		Debug.Log("Flurry: sessionReportsOnClose " + enabled);
	}

	public static void setSessionReportsOnPauseEnabled(bool enabled) {
		Debug.Log("Flurry: sessionReportsOnPause " + enabled);
	}

	/// <summary>
	/// Only logs the event name, its key=value parameters and a timed flag; unlike the real
	/// binding, nothing is sent to Flurry.
	/// </summary>
	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool timed) {
		List<string> parts = new List<string>();
		foreach (KeyValuePair<string, string> p in parameters)
			parts.Add(p.Key + "=" + p.Value);
		Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", parts) + "}" + (timed ? " timed" : ""));
	}
}
