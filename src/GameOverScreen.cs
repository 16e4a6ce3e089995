/*
 * Fills the game-over summary labels from the session stats in StatsMgr and lists missions when
 * MissionMgr reports them validated. OnGameOver runs at Start and on each PlayerStateRedux
 * game-over event, and does nothing while paused. Otherwise it asks MissionMgr to validate
 * missions, then writes the labels and plays music if that option is on.
 */
using UnityEngine;

public class GameOverScreen : MonoBehaviour {
	
	public UILabel CoinBalanceLabel;
	public UILabel ScoreLabel;
	public UILabel DistanceLabel;
	public UILabel CoinsLabel;
	public UILabel MultiplierLabel;
	
	public MissionAdapter missionList;
		
	void Start () {
		ScoreLabel.text = "0";
		DistanceLabel.text = "0M";
		CoinsLabel.text = "0";
		MultiplierLabel.text = "1x";
		OnGameOver();
	}
	
	void OnEnable() {
		PlayerStateRedux.OnGameOver += OnGameOver;
		MissionMgr.OnMissionsValidated += OnMissionsValidated;
	}
	
	void OnDisable() {
		PlayerStateRedux.OnGameOver -= OnGameOver;
		MissionMgr.OnMissionsValidated -= OnMissionsValidated;
	}
	
	void OnMissionsValidated() {
		if(!Globals.playerStateRedux.isPaused && Globals.playerStateRedux.isGameOver) {
			missionList.DisplayMissions();
		}
	}
	
	void OnGameOver () {
		if(Globals.playerStateRedux.isPaused) {
			return;
		}
			
		// Validation comes first. OnMissionsValidated lists missions only when the game is over and
		// not paused.
		MissionMgr.Instance.ValidateCurrentRankMissionsAgainstStats();
		
		DistanceLabel.text = Mathf.RoundToInt(StatsMgr.Instance.distanceTotal_Session).ToString() + "M";
		ScoreLabel.text = StatsMgr.Instance.score_Session.ToString();
		CoinsLabel.text = StatsMgr.Instance.coins_Session.ToString();
		// Shows twice the session's highest multiplier, kept between 1 and 15: 3 reads 6x, 0 reads
		// 1x, and 9 reads 15x.
		MultiplierLabel.text = Mathf.Clamp(StatsMgr.Instance.multiplier_Highest_Session * 2, 1, 15).ToString() + "x";
		CoinBalanceLabel.text = StatsMgr.Instance.coins_Wallet.ToString();
		
		bool music = Globals.optionManager.IsOptionEnabled("setting_music");
		if(music) 
			audio.Play();
	}
}
