/*
 * Holds the player's per-game statistics, all-time records, wallet balance, power-up levels and
 * mission count, and saves all but the per-game values through PlayerPrefs. An instance enabled
 * while no live Instance is set becomes Instance and loads the stored values. During a run, other
 * code writes the session properties; UpdateStats_AllTime folds them into the all-time records and
 * saves, and ClearStats_Session zeroes them for the next run. The score and coin setters raise
 * change events, and loading and saving each raise an event when finished.
 */
using UnityEngine;

public class StatsMgr : MonoBehaviour
{

/// <summary>
/// Assigned only in OnEnable; nothing in this class clears it.
/// </summary>
public static StatsMgr Instance;
// per game
	private float _distanceGround_Session;
	private float _distanceAir_Session;
	/// <summary>
	/// Written only by the distanceTotal_Session getter, which recomputes it on each read.
	/// </summary>
	private float _distanceTotal_Session;
	private float _hangTime_Session;
	private int _score_Session;
	private int _multiplier_Session;
	private int _multiplier_Highest_Session;
	private int _coins_Session;
	private int _cones_Session;
    private int _invincibility_Session;
    private int _boostSpeed_Session;
    private int _boostSpeedMega_Session;
    private int _magnet_Session;
    private int _healthTokens_Session;
    private int _vehicleToken_Session;
// all time
	private float _distanceTotal_Session_AllTime;
	/// <summary>
	/// Running sum of every session's total distance, whereas the field above keeps the longest
	/// single session.
	/// </summary>
	private float _distanceTotal_AllTime;
    private int _games_AllTime;
	/// <summary>
	/// Best single-session score; _score_AllTime below is the sum over all sessions.
	/// </summary>
	private int _score_Session_AllTime;
	private int _score_AllTime;
	private int _multiplier_AllTime;
	private int _coins_Session_AllTime;
	private int _coins_AllTime;
    private int _vehicleToken_AllTime;
// wallet
    private int _coins_Wallet;
    /// <summary>
    /// The setters keep every power-up level between 0 and 3.
    /// </summary>
    private int _powerupLevel_BoostSpeed;
    private int _powerupLevel_BoostSpeedMega;
    private int _powerupLevel_Invincibility;
    private int _powerupLevel_MagnetCoin;
    private int _powerupLevel_Multiplier;
    /// <summary>
    /// These are public serialized arrays, so values set in the Inspector replace these
    /// initializers.
    /// </summary>
    public string[] powerupLevelDescBoostSpeed = new string[] {"Increase speed for 6 seconds", "Increase speed for 9 seconds", "Increase speed for 12 seconds"};
    public string[] powerupLevelDescBoostSpeedMega = new string[] {"Increase to Max speed for 6 seconds", "Increase to Max speed for 9 seconds", "Increase to Max speed for 12 seconds"};
    public string[] powerupLevelDescInvincibility = new string[] {"Increase Invincibility for 6 seconds", "Increase Invincibility for 9 seconds", "Increase Invincibility for 12 seconds"};
    public string[] powerupLevelDescMagnetCoin = new string[] {"Increase Magnet for 6 seconds", "Increase Magnet for 9 seconds", "Increase Magnet for 12 seconds"};
    public string[] powerupLevelDescMultiplier = new string[] {"Increase Base Points Multiplier to 2x", "Increase Base Points Multiplier to 4x", "Increase Base Points Multiplier to 6x"};
	
// missions
	private int _missionsCompleted;
	
	public delegate void SessionPointsChangedEvent(int sessionScore);
	/// <summary>
	/// Raised with the new value after every assignment to score_Session, including the reset to 0
	/// in ClearStats_Session.
	/// </summary>
	public static event SessionPointsChangedEvent OnSessionScoreChanged;

	public delegate void SessionCoinsChangedEvent(int sessionCoins);
	/// <summary>
	/// Raised after every assignment to coins_Session, including the reset to 0.
	/// </summary>
	public static event SessionCoinsChangedEvent OnSessionCoinsChanged;
	
	public delegate void LoadStatsEvent();
	/// <summary>
	/// Raised at the end of LoadStats_AllStored, after every stored value has been read.
	/// </summary>
	public static event LoadStatsEvent OnLoadedStats;

	public delegate void SaveStatsEvent();
	/// <summary>
	/// Raised after PlayerPrefs.Save in SaveStats_AllStored.
	/// </summary>
	public static event SaveStatsEvent OnSavedStats;

#region per game
	public float distanceGround_Session
	{
		get{ return _distanceGround_Session;}
		set{ _distanceGround_Session = value;}
	}
	
	public float distanceAir_Session
	{
		get{ return _distanceAir_Session;}
		set{ _distanceAir_Session = value;}
	}
	
	public float distanceTotal_Session
	{
		get
		{
			// Recomputed from ground and air distance on every read, so there is no setter and the
			// field only caches the last result.
			_distanceTotal_Session = distanceGround_Session + distanceAir_Session;
			return _distanceTotal_Session;
		}
	}
	
	public float hangTime_Session
	{
		get{ return _hangTime_Session;}
		set{ _hangTime_Session = value;}
	}
	
	public int score_Session
	{
		get{ return _score_Session;}
		set
		{
			_score_Session = value;
			// There is no check for an unchanged value, so assigning the same score still raises
			// the event.
			if(OnSessionScoreChanged != null) OnSessionScoreChanged(score_Session);
		}
	}
	
	public int multiplier_Session
	{
		get{ return _multiplier_Session;}
		set
		{
			// Clamped to 0..10, so setting 14 stores 10; the session high is then raised if
			// needed, so it never trails the current multiplier.
			_multiplier_Session = Mathf.Clamp(value, 0, 10);
			if(_multiplier_Session > multiplier_Highest_Session) multiplier_Highest_Session = _multiplier_Session;
		}
	}
	
	public int multiplier_Highest_Session
	{
		get{ return _multiplier_Highest_Session;}
		// Clamped separately, so a direct write can also lower it, as ClearStats_Session does.
		set{ _multiplier_Highest_Session = Mathf.Clamp(value, 0, 10);}
	}
	
	public int coins_Session
	{
		get{ return _coins_Session;}
		set
		{
			_coins_Session = value;
			if(OnSessionCoinsChanged != null) OnSessionCoinsChanged(coins_Session);
		}
	}
	
	public int cones_Session
	{
		get{ return _cones_Session;}
		set{ _cones_Session = value;}
	}
    public int invincibilityCount_Session
    {
        get { return _invincibility_Session; }
        set { _invincibility_Session = value; }
    }
    public int boostSpeedCount_Session
    {
        get { return _boostSpeed_Session; }
        set { _boostSpeed_Session = value; }
    }
    public int boostSpeedMegaCount_Session
    {
        get { return _boostSpeedMega_Session; }
        set { _boostSpeedMega_Session = value; }
    }
    public int magnetCount_Session
    {
        get { return _magnet_Session; }
        set { _magnet_Session = value; }
    }
    public int healthTokenCount_Session
    {
        get { return _healthTokens_Session; }
        set { _healthTokens_Session = value; }
    }
    public int vehicleToken_Session
    {
        get { return _vehicleToken_Session; }
        set
        {
            _vehicleToken_Session = value;
            // The all-time record is raised here as soon as the session count passes it; for
            // example, all-time 3 and session set to 5 gives all-time 5 before UpdateStats_AllTime
            // runs.
            if (_vehicleToken_Session > vehicleToken_AllTime)
                vehicleToken_AllTime = _vehicleToken_Session;
        }
    }
#endregion
#region all time
	public float distanceTotal_Session_AllTime
	{
		get{ return _distanceTotal_Session_AllTime;}
		set{ _distanceTotal_Session_AllTime = value;}
	}
	
	public float distanceTotal_AllTime
	{
		get{ return _distanceTotal_AllTime;}
		set{ _distanceTotal_AllTime = value;}
	}
	
	public int games_AllTime
	{
		get{ return _games_AllTime;}
		set{ _games_AllTime = value;}
	}
	
	public int score_Session_AllTime
	{
		get{ return _score_Session_AllTime;}
		set{ _score_Session_AllTime = value;}
	}
	
	public int score_AllTime
	{
		get{ return _score_AllTime;}
		set{ _score_AllTime = value;}
	}
	
	public int multiplier_AllTime
	{
		get{ return _multiplier_AllTime;}
		set{ _multiplier_AllTime = value;}
	}
	
	public int coins_Session_AllTime
	{
		get{ return _coins_Session_AllTime;}
		set{ _coins_Session_AllTime = value;}
	}

	public int coins_AllTime
	{
		get{ return _coins_AllTime;}
		set{ _coins_AllTime = value;}
	}
    public int vehicleToken_AllTime
    {
        get { return _vehicleToken_AllTime; }
        set { _vehicleToken_AllTime = value; }
    }
#endregion
#region wallet
    public int coins_Wallet
    {
        get { return _coins_Wallet; }
        set { _coins_Wallet = value; }
    }
    public int powerupLevel_BoostSpeed
    {
        get { return _powerupLevel_BoostSpeed; }
        set { _powerupLevel_BoostSpeed = Mathf.Clamp(value, 0, 3); }
    }
    public int powerupLevel_BoostSpeedMega
    {
        get { return _powerupLevel_BoostSpeedMega; }
        set { _powerupLevel_BoostSpeedMega = Mathf.Clamp(value, 0, 3); }
    }
    public int powerupLevel_Invincibility
    {
        get { return _powerupLevel_Invincibility; }
        set { _powerupLevel_Invincibility = Mathf.Clamp(value, 0, 3); }
    }
    public int powerupLevel_MagnetCoin
    {
        get { return _powerupLevel_MagnetCoin; }
        set { _powerupLevel_MagnetCoin = Mathf.Clamp(value, 0, 3); }
    }
    public int powerupLevel_Multiplier
    {
        get { return _powerupLevel_Multiplier; }
        set { _powerupLevel_Multiplier = Mathf.Clamp(value, 0, 3); }
    }
#endregion
#region missions
	
	public int missionsCompleted
	{
		get{ return _missionsCompleted;}
		// Clamped to 0..33, so a stored value above 33 loads as 33.
		set{ _missionsCompleted = Mathf.Clamp(value, 0, 33);}
	}
#endregion

	
	void OnEnable()
	{
		// Unity's bool check treats a destroyed instance as false, so a new one can take over;
		// re-enabling the registered instance does not reload.
		if(Instance) return;
		Instance = this;
		// Listeners that subscribe after this point miss the OnLoadedStats event raised here.
		LoadStats_AllStored();
	}
	
	/**
	 * Save and populate all-time stats
	 */
	public void UpdateStats_AllTime()
	{
		// Best-of values are replaced only when the session beats them, while running totals
		// always grow; for example, best score 500, total 2000 and a session score of 700 give
		// best 700 and total 2700.
		if(distanceTotal_Session > distanceTotal_Session_AllTime) distanceTotal_Session_AllTime = distanceTotal_Session;
		distanceTotal_AllTime += distanceTotal_Session;
		if(score_Session_AllTime < score_Session) score_Session_AllTime = score_Session;
		score_AllTime += score_Session;
		// Compares against the session's highest multiplier rather than the current one, which may
		// have dropped during the run.
		if(multiplier_AllTime < multiplier_Highest_Session) multiplier_AllTime = multiplier_Highest_Session;
		if(coins_Session_AllTime < coins_Session) coins_Session_AllTime = coins_Session;
		coins_AllTime += coins_Session;
        // The session setter already lifts this value as tokens are counted, so this check only
        // matters if the all-time value was lowered in the meantime.
        if (vehicleToken_AllTime < vehicleToken_Session) vehicleToken_AllTime = vehicleToken_Session;
		// Each call adds the session totals again, so this belongs once per run, before
		// ClearStats_Session zeroes them.
		SaveStats_AllStored();
	}
	
	public void ClearStats_Session()
	{
		float tempDist = 0.0f;
		hangTime_Session = tempDist;
		distanceAir_Session = tempDist;
		distanceGround_Session = tempDist;
		
		int tempNum;
		// Writes the backing field directly, bypassing the setter's all-time comparison.
		_vehicleToken_Session = tempNum = 0;
		healthTokenCount_Session = tempNum;
		magnetCount_Session = tempNum;
		boostSpeedMegaCount_Session = tempNum;
		boostSpeedCount_Session = tempNum;
		invincibilityCount_Session = tempNum;
		cones_Session = tempNum;
		// coins_Session and score_Session go through their setters, so the reset raises both
		// change events with 0.
		coins_Session = tempNum;
		// Both multiplier values end at 0 in either order, because multiplier_Session's setter can
		// only raise the highest value.
		multiplier_Highest_Session = tempNum;
		multiplier_Session = tempNum;
		score_Session = tempNum;
	}
	
	public void SaveStats_AllStored()
	{
		// These keys must match those read in LoadStats_AllStored; renaming only one side makes
		// the next load fall back to 0.
		PlayerPrefs.SetFloat("distanceTotal_Session_AllTime", distanceTotal_Session_AllTime);
		PlayerPrefs.SetFloat("distanceTotal_AllTime", distanceTotal_AllTime);
		PlayerPrefs.SetInt("games_AllTime", games_AllTime);
		PlayerPrefs.SetInt("score_Session_AllTime", score_Session_AllTime);
		PlayerPrefs.SetInt("score_AllTime", score_AllTime);
		PlayerPrefs.SetInt("multiplier_AllTime", multiplier_AllTime);
		PlayerPrefs.SetInt("coins_Session_AllTime", coins_Session_AllTime);
		PlayerPrefs.SetInt("coins_AllTime", coins_AllTime);
        PlayerPrefs.SetInt("vehicleToken_AllTime", vehicleToken_AllTime);
		// wallet
        PlayerPrefs.SetInt("coins_Wallet", coins_Wallet);
        PlayerPrefs.SetInt("powerupLevel_BoostSpeed", powerupLevel_BoostSpeed);
        PlayerPrefs.SetInt("powerupLevel_BoostSpeedMega", powerupLevel_BoostSpeedMega);
        PlayerPrefs.SetInt("powerupLevel_Invincibility", powerupLevel_Invincibility);
        PlayerPrefs.SetInt("powerupLevel_MagnetCoin", powerupLevel_MagnetCoin);
        PlayerPrefs.SetInt("powerupLevel_Multiplier", powerupLevel_Multiplier);
		// missions
		PlayerPrefs.SetInt("missionsCompleted", missionsCompleted);
		// Writes PlayerPrefs to disk now instead of waiting for the application to quit.
		PlayerPrefs.Save();
		if(OnSavedStats != null) OnSavedStats();
	}
	
	private void LoadStats_AllStored()
	{
		// Missing keys load as 0, and every value passes through its setter, so power-up levels
		// and the mission count are clamped on load.
		distanceTotal_Session_AllTime = PlayerPrefs.GetFloat("distanceTotal_Session_AllTime", 0.0f);
		distanceTotal_AllTime = PlayerPrefs.GetFloat("distanceTotal_AllTime", 0.0f);
		games_AllTime = PlayerPrefs.GetInt("games_AllTime", 0);
		score_Session_AllTime = PlayerPrefs.GetInt("score_Session_AllTime", 0);
		score_AllTime = PlayerPrefs.GetInt("score_AllTime", 0);
		multiplier_AllTime = PlayerPrefs.GetInt("multiplier_AllTime", 0);
		coins_Session_AllTime = PlayerPrefs.GetInt("coins_Session_AllTime", 0);
		coins_AllTime = PlayerPrefs.GetInt("coins_AllTime", 0);
        vehicleToken_AllTime = PlayerPrefs.GetInt("vehicleToken_AllTime", 0);
		// wallet
		coins_Wallet = PlayerPrefs.GetInt("coins_Wallet", 0);
        powerupLevel_BoostSpeed = PlayerPrefs.GetInt("powerupLevel_BoostSpeed", 0);
        powerupLevel_BoostSpeedMega = PlayerPrefs.GetInt("powerupLevel_BoostSpeedMega", 0);
        powerupLevel_Invincibility = PlayerPrefs.GetInt("powerupLevel_Invincibility", 0);
        powerupLevel_MagnetCoin = PlayerPrefs.GetInt("powerupLevel_MagnetCoin", 0);
        powerupLevel_Multiplier = PlayerPrefs.GetInt("powerupLevel_Multiplier", 0);
		// missions
		missionsCompleted = PlayerPrefs.GetInt("missionsCompleted", 0);
		// Fires after every field is set, so listeners can read any property.
		if(OnLoadedStats != null) OnLoadedStats();
	}
	
	private void ClearPrefs_AllStored()
	{
		// Removes every PlayerPrefs key, including keys other classes read such as setting_music,
		// and leaves this instance's in-memory fields unchanged.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		Debug.Log("ClearPrefs_AllStored(): all saved prefs deleted...");
	}
}
