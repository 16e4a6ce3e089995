/*
 * Shows the global top scores when this menu is swapped in. It fetches them through the
 * iXHighScoreBinding found in the scene and builds one LeaderboardEntry row per returned score.
 * While enabled it listens to the binding's events and to MenuManager_R menu swaps. A swap that
 * shows this object starts the fetch, and a swap that hides it deactivates it. A successful fetch
 * rebuilds the table, connection and fetch failures show a native error box, and the other events
 * only log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardScreen : MonoBehaviour {

	public UITable leaderboardTable;
	public GameObject prefabLeaderboardEntry;
 
    private iXHighScoreBinding hs;
	private List<LeaderboardEntry> allLeaderboardEntries = new List<LeaderboardEntry>();

	void OnEnable () {
		// OnEnable needs an iXHighScoreBinding in the scene; with none, hs is null and the
		// subscriptions below throw.
		hs = (iXHighScoreBinding)FindObjectOfType (typeof (iXHighScoreBinding));	
		
		hs.OnConnectionFailed += OnConnectionFailed;
		hs.OnConnectionSuccess += OnConnectionSuccess;
		hs.OnGetScoreFailed += OnGetScoreFailed;
		hs.OnGetScoreSuccess += OnGetScoreSuccess;
		hs.OnTrackFailed += OnTrackFailed;
		hs.OnTrackSuccess += OnTrackSuccess;
		hs.OnBadKeyUsed += OnBadKeyUsed;
		
		MenuManager_R.OnMenuSwap += OnMenuSwapped;
	}
	
	void OnDisable () {
		
		hs.OnConnectionFailed -= OnConnectionFailed;
		hs.OnConnectionSuccess -= OnConnectionSuccess;
		hs.OnGetScoreFailed -= OnGetScoreFailed;
		hs.OnGetScoreSuccess -= OnGetScoreSuccess;
		hs.OnTrackFailed -= OnTrackFailed;
		hs.OnTrackSuccess -= OnTrackSuccess;
		hs.OnBadKeyUsed -= OnBadKeyUsed;
		
		MenuManager_R.OnMenuSwap -= OnMenuSwapped;
	}
	
	void OnMenuSwapped (GameObject menu, bool isShowing) {
		// The event carries whichever menu was swapped, so only swaps of this screen's own object
		// act.
		if(menu.gameObject == this.gameObject) {
			if(isShowing) {
				GetLeaderboardData();
			}
			else {
				// Deactivating the object runs OnDisable, which drops every subscription until the
				// next enable.
				gameObject.SetActiveRecursively(false);
			}
		}
	}

	void GetLeaderboardData () {
		StartCoroutine (hs.getGlobalTOPX ("1"));
	}
	
	IEnumerator ShowLeaderboardEntries(List<Score> scoreList) {
		// Old rows are destroyed and forgotten before new ones are added, so repeated fetches do
		// not stack duplicate rows.
		foreach(LeaderboardEntry entry in allLeaderboardEntries) {
			Destroy(entry.gameObject);
		}
		
		allLeaderboardEntries.Clear();
		
		// Destroy takes effect only at the end of the frame, so waiting here keeps the old rows
		// out of the table when Reposition lays out the new ones.
		yield return new WaitForEndOfFrame();
		
		foreach(Score sc in scoreList) {
			LeaderboardEntry newLeader = NGUITools.AddChild(leaderboardTable.gameObject, prefabLeaderboardEntry).GetComponent<LeaderboardEntry>();
			// The zero-padded position makes names sort by rank as text: position 7 gives "07_..."
			// before "10_...".
			newLeader.name = sc.position.ToString("00") + "_LeaderBoardEntry_" + sc.pseudoname.ToString();
			newLeader.labelPlayerName.text = sc.position.ToString() + ". " + sc.pseudoname.ToString();
			newLeader.labelScore.text = "Scored: " + sc.score.ToString();
			
			allLeaderboardEntries.Add(newLeader);
		}
		leaderboardTable.Reposition();
	}

	//Called when an iXHighScore connection fails
	void OnConnectionFailed (string errorcode, string message) {
		Debug.Log("Event message : "+errorcode+"  "+message);
		
		string errorMessage = "Unable to reach Leaderboards server. Please verify network connection and/or try again later.";
		NativeDialogs.Instance.ShowMessageBox("Error", errorMessage, new string[]{"OK"}, delegate(string button) {});
	}
	
	//Called when an iXHighScore connection succeeds
	void OnConnectionSuccess(string errorcode, string message){
		Debug.Log("Event message : "+errorcode+"  "+message);
	}
	
	//Called when iXHighScore getScore fails 
	void OnGetScoreFailed(string errorcode,string message){
		Debug.Log("Event message : "+errorcode+"  "+message);
		
		string errorMessage = "Unable to reach Leaderboards server. Please verify network connection and/or try again later.";
		NativeDialogs.Instance.ShowMessageBox("Error", errorMessage, new string[]{"OK"}, delegate(string button) {});
	}
	
	//Called when iXHighScore getScore succeeds 
	void OnGetScoreSuccess(string errorcode,string message, List<Score> lstScore){
		Debug.Log("Event message : "+errorcode+"  "+message);
		StartCoroutine(ShowLeaderboardEntries(lstScore));
	}		

	//Called when iXHighScore Track fails 
	void OnTrackFailed(string errorcode,string message){
		Debug.Log("Event message : "+errorcode+"  "+message);
	}
	
	//Called when iXHighScore Track succeeds 
	void OnTrackSuccess(string errorcode,string message){
		Debug.Log("Event message : "+errorcode+"  "+message);
	}	
	
	//Called when iXHighScore fails because of bad key linked to iXHighScore 
	void OnBadKeyUsed(string errorcode,string message){
		Debug.Log("Event message : "+errorcode+"  "+message);
	}
	
}
