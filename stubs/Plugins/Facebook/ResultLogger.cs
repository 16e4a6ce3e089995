// Stand-in for the social plugins' result logger: prints the object.
using UnityEngine;

public static class ResultLogger {
	public static void logObject(object result) {
		Debug.Log("Result: " + result);
	}
}
