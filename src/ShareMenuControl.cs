/*
 * Reacts only to menu swaps that concern its own GameObject. When shown, it writes the session
 * score into ScoreLabel; when hidden, it deactivates its whole hierarchy.
 */
using UnityEngine;


public class ShareMenuControl : MonoBehaviour {
	public UILabel ScoreLabel;
	public UILabel CharCountLabel;
	public UIInput StatusInput;
	
	//Attaching all events we need
	void OnEnable(){
		MenuManager_R.OnMenuSwap += OnMenuSwapped;
	}
	
	void OnDisable(){
		MenuManager_R.OnMenuSwap -= OnMenuSwapped;
	}
	
	void OnMenuSwapped(GameObject menuGo, bool isShowing){
		if(menuGo == gameObject){
			if(isShowing){
				RefreshStatusMsg();	
			}else{
				gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	void RefreshStatusMsg(){
		string score = StatsMgr.Instance.score_Session.ToString();
		string defaultMsg = "I racked up " + score + " points in the Pelbevik Chopper.";
		
		ScoreLabel.text = defaultMsg;
	}
}
