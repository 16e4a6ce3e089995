using UnityEngine;

public class FlurryKickoff : MonoBehaviour {

	/// <summary>
	/// Static, so later instances or scene reloads skip starting a second session.
	/// </summary>
	private static bool _sessionStarted = false;
    void Awake() {
        // Make sure we only do this first time around.
        if (_sessionStarted) return;
        _sessionStarted = true;
	 
        // Kick off session
        FlurryBinding.startSession("YOUR_FLURRY_API_KEY");
        FlurryBinding.setSessionReportsOnCloseEnabled(true);
        FlurryBinding.setSessionReportsOnPauseEnabled(true);
    }
}
