/*
 * Shows the live multiplier as a label and a row of fill bars. Multiplier events from
 * PlayerStateRedux keep them updated, and both are reset at Start and on level restart.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplierHUD : HUDBase {
	
	public UILabel multLabel;
	public List<UIFilledSprite> ProgressBars;
	
	// Use this for initialization
	void OnEnable () {
		PlayerStateRedux.OnMultiplierChanged += OnMultiplierChanged;
		PlayerStateRedux.OnMultiplierProgressChanged += OnMultiplierProgressChanged;
		LevelManager.OnLevelRestart += OnLevelRestart;
	}
	
	void OnDisable() {
		PlayerStateRedux.OnMultiplierChanged -= OnMultiplierChanged;
		PlayerStateRedux.OnMultiplierProgressChanged -= OnMultiplierProgressChanged;
		LevelManager.OnLevelRestart -= OnLevelRestart;
	}
	
	void Start () {
		UpdateMultiplierBars(0, StatsMgr.Instance.multiplier_Session);
		RefreshMultText();
	}
	
	void OnLevelRestart () {
		UpdateMultiplierBars(0, StatsMgr.Instance.multiplier_Session);
		RefreshMultText();
	}
	
	void OnMultiplierChanged (int currentMultiplier) {
		RefreshMultText();
	}
	
	void OnMultiplierProgressChanged (float multiplierProgress) {
		UpdateMultiplierBars(multiplierProgress, StatsMgr.Instance.multiplier_Session);
	}
	
	void RefreshMultText () {
		multLabel.text = Globals.playerStateRedux.multiplierActual.ToString() + "x";
	}
	
	/// <summary>
	/// Only the bar at multiplierIndex shows progress, and the one just before it reads full; all
	/// others are emptied. With four bars, index 2 and progress 0.5 give 0, 1, 0.5, 0.
	/// </summary>
	void UpdateMultiplierBars (float multiplierProgress, int multiplierIndex) {
		for(int i = 0; i < ProgressBars.Count; i++) {
			if(i == multiplierIndex) {
				if(i > 0) {
					ProgressBars[i-1].fillAmount = 1.0f;
				}
				ProgressBars[i].fillAmount = multiplierProgress;
			}
			else {
				ProgressBars[i].fillAmount = 0.0f;
			}
			// An index equal to the bar count lies past the last bar, so only the last bar fills:
			// four bars at index 4 give 0, 0, 0, 1.
			if(i == (ProgressBars.Count - 1) && multiplierIndex == ProgressBars.Count) {
				ProgressBars[i].fillAmount = 1.0f;
			}
		}
	}
}
