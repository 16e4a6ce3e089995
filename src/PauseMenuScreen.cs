/*
 * Fills the pause screen labels from the session stats and mission state each time the game
 * pauses, and once on Start. OnGamePaused validates the current rank's missions before reading the
 * completion text, then checks for a rank increase. When missions are validated while the game is
 * both paused and over, the mission list and rank label are redrawn.
 */
using UnityEngine;

public class PauseMenuScreen : MonoBehaviour
{
    public UILabel ScoreLabel;
    public UILabel DistanceLabel;
    public UILabel CoinsLabel;
    public UILabel MultiplierLabel;
    public UILabel missionStatus;
    public UILabel rankLabel;
    public MissionAdapter missionList;
    private string missionProgress;

    private void Start()
    {
		        OnGamePaused();
    }

    private void OnEnable()
    {
        MissionMgr.OnMissionsValidated += OnMissionsValidated;
        PlayerStateRedux.OnGamePaused += OnGamePaused;
    }

    private void OnDisable()
    {
        MissionMgr.OnMissionsValidated -= OnMissionsValidated;
        PlayerStateRedux.OnGamePaused -= OnGamePaused;
    }
	
	private void OnMissionsValidated()
	{
		if (Globals.playerStateRedux.isPaused && Globals.playerStateRedux.isGameOver)
		{
			UpdateMissions();
		}
	}
	
    //Pause Action.
    public void OnGamePaused()
    {
        //check if score submits for any missions
        MissionMgr.Instance.ValidateCurrentRankMissionsAgainstStats();

        //  display values
        missionStatus.text = MissionMgr.Instance.missionsCompletedOfTotal;
        ScoreLabel.text = StatsMgr.Instance.score_Session.ToString();
        DistanceLabel.text = Mathf.RoundToInt(StatsMgr.Instance.distanceTotal_Session) + "M";
        CoinsLabel.text = "" + StatsMgr.Instance.coins_Session;
        // The highest session multiplier is doubled and clamped to 1..12: 4 shows 8x, 7 gives 14
        // and shows 12x, and 0 shows 1x.
        MultiplierLabel.text = Mathf.Clamp(StatsMgr.Instance.multiplier_Highest_Session * 2, 1, 12) + "x";

        // display new ranking
        MissionMgr.Instance.CheckForRankIncrease();
    }

    private void UpdateMissions()
    {
        // update missions
        missionList.DisplayMissions();
        // update UI
        missionStatus.text = MissionMgr.Instance.missionsCompletedOfTotal;
        rankLabel.text = MissionMgr.Instance.currentRank.name;
    }
}
