/*
 * Awards coins once per PlayerPrefs key on click, then writes the key so later clicks only log.
 */
using UnityEngine;

public class CoinsOnClickOneTime : MonoBehaviour {

	public bool debugDeletePrefKey = false;

	public int coinAmount = 1000;
	public string prefKey = "visited_facebook";

	void OnClick () {
		// The default -1 stands for a key never set; only a negative value grants the coins.
		int visited = PlayerPrefs.GetInt(prefKey, -1);
		
		if(visited < 0) {
			StatsMgr.Instance.coins_Wallet += coinAmount;
			StatsMgr.Instance.UpdateStats_AllTime();
			PlayerPrefs.SetInt(prefKey, 1);
			Debug.Log("Awarding for clicking: " + prefKey + " coins: " + coinAmount);
		}
		else {
			Debug.Log("Click already recorded for: " + prefKey);
		}
		
		PlayerPrefs.Save();
	}
}
