/*
 * Mirrors the session score and coin counts from StatsMgr events onto two labels, setting both to
 * zero on enable and on level restart.
 */
using UnityEngine;

public class ScoreHUD : HUDBase {

	public UILabel scoreLabel;
	public UILabel coinLabel;
	
	void OnEnable () {
		// Labels start at 0 on every enable, because only later change events set them.
		scoreLabel.text = coinLabel.text = "0";
		StatsMgr.OnSessionScoreChanged += OnSessionScoreChanged;
		StatsMgr.OnSessionCoinsChanged += OnSessionCoinsChanged;
		LevelManager.OnLevelRestart += OnLevelRestart;
	}
	
	void OnDisable() {
		StatsMgr.OnSessionScoreChanged -= OnSessionScoreChanged;
		StatsMgr.OnSessionCoinsChanged -= OnSessionCoinsChanged;
		LevelManager.OnLevelRestart -= OnLevelRestart;
	}
	
	void OnLevelRestart() {
		scoreLabel.text = coinLabel.text = "0";
	}
	
	void OnSessionScoreChanged(int sessionPoints) {
		scoreLabel.text = sessionPoints.ToString();
	}
	
	void OnSessionCoinsChanged(int sessionCoins) {
		coinLabel.text = sessionCoins.ToString();
	}
}
