/*
 * Runs one game session for the player: per-vehicle health, score and multiplier, distance
 * travelled, chopper flight time, pausing, game over, and switching between a ground vehicle and
 * an air vehicle. OnEnable subscribes to static events from StatsMgr, VehicleCollisions and
 * LevelManager, and the class raises its own static events so other objects can react without
 * holding a reference. OnLevelReady starts the distance and mission coroutines, and OnLevelRestart
 * stops every coroutine and puts state back. All score goes through AddPoints into
 * StatsMgr.Instance.score_Session, scaled by multiplierActual. SwitchVehicles starts the
 * UpdateAirTime countdown on take-off; when the countdown ends it calls SwitchVehicles again to
 * land, and SwapVehicles animates each change while isTransitioning blocks overlapping switches.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PlayerStateRedux : MonoBehaviour
{
	/// <summary>
	/// Starting and maximum health of each vehicle; DoResetHealth refills to it and
	/// DoIncrementHealth never goes above it.
	/// </summary>
	public const int MAX_HITS = 5;
	/// <summary>
	/// Seconds of flight per take-off, since UpdateAirTime subtracts Time.deltaTime; it seeds
	/// sessionChopperTime.
	/// </summary>
	public const float MAX_CHOPPER_TIME = 30f;

	/// <summary>
	/// Base points per coin before the multiplier, and also the base HangTime bonus.
	/// </summary>
	public const int COIN_VALUE = 100;
	/// <summary>
	/// UpdateDistance uses this twice: 10 * 4 = 40 units of z travel per point, and 10 / 100 = 0.1
	/// s between samples.
	/// </summary>
	public const int DISTANCE_PER_POINT_RATE = 10;
	/// <summary>
	/// Power-up length at upgrade level 0; CalculatePowerUpDuration adds 1, 4 or 7 seconds for
	/// levels 1 to 3.
	/// </summary>
	public const float BASE_POWER_UP_DURATION = 5.0f;
	public const float MAX_DIFFICULTY_DISTANCE = 6000.0f;

	/// <summary>
	/// Overwritten in Awake by the value on Globals.Instance when one exists.
	/// </summary>
	public bool isDevBuild;

	/// <summary>
	/// AwardBonusPoints maps each kind to a fixed base amount that is then multiplied.
	/// </summary>
	public enum BonusPointType {
		HangTime,
		FruitStand,
		Cone
	}

    [HideInInspector]
    public VehicleRedux groundVehicleMotor;
	
    public int airVehicleHealth = MAX_HITS;
    public int groundVehicleHealth = MAX_HITS;

	private ChopperExtras airVehicleExtras;

    private int _airVehicleHitsRemaining = MAX_HITS;
    private int _groundVehicleHitsRemaining = MAX_HITS;
    /// <summary>
    /// Set only by the currentVehicle setter; it chooses which session distance counter
    /// UpdateDistance adds to.
    /// </summary>
    private bool airVehicleFlying;
    /// <summary>
    /// Full flight allowance; each take-off resets remainingChopperTime to it, and BoostChopperTime
    /// caps at it.
    /// </summary>
    private float sessionChopperTime = MAX_CHOPPER_TIME;

    public GameObject airVehicle;
    public GameObject groundVehicle;
	private GameObject _currentVehicle;
    /// <summary>
    /// Every vehicle change goes through this setter, including the assignment partway through
    /// SwapVehicles. Assigning the air vehicle always refills chopper time, even if it was already
    /// current.
    /// </summary>
    public GameObject currentVehicle
    {
        get { return _currentVehicle; }
        set
        {
            _currentVehicle = value;
			// Handlers run before airVehicleFlying and remainingChopperTime are updated below, so
			// they still see the old values of those two fields.
			if (OnVehicleSwitched != null) {
				OnVehicleSwitched(_currentVehicle);
			}
            if (_currentVehicle == airVehicle)
            {
                remainingChopperTime = sessionChopperTime;
                airVehicleFlying = true;
            }
            else
            {
                airVehicleFlying = false;
            }
        }
    }
    public int AirVehicleHitsRemaining { get { return _airVehicleHitsRemaining; } }
    public int GroundVehicleHitsRemaining { get { return _groundVehicleHitsRemaining; } }

	//Debug
	public int debugDifficultyLevel = -1;

	MenuManager_R MenuManager;

    public float chopperTimeOverride;

    public float remainingChopperTime;
    public float maxChopperTime;

    public bool isGameOver;
    public bool isPaused;

	/// <summary>
	/// Bit 19 set, i.e. only physics layer 19.
	/// </summary>
	public LayerMask groundMask = (1 << 19);
	
	private int sessionCoinsPre;
	private int _multiplierActual = 1;
	/// <summary>
	/// Stored value is clamped to 1..15; setting 18 stores 15, and setting 0 stores 1.
	/// </summary>
	public int multiplierActual { 
		get { return _multiplierActual; }
		set { _multiplierActual = Mathf.Clamp(value, 1, 15); }
	}
	/// <summary>
	/// Fraction from 0 toward the next multiplier step; UpdateMultiplierBoost resets it to 0.
	/// </summary>
	private float multiplierProgress;
	/// <summary>
	/// Copied into groundVehicleMotor.startingColumn when the chopper takes over, so the car comes
	/// back in that lane.
	/// </summary>
	public int currentLane = 2;
    public SplineShuttle shuttle;
	
	/// <summary>
	/// True while SwapVehicles runs. It makes SwitchVehicles return at once and turns vehicle
	/// tokens into extra flight time, and clearing it ends the animation loops at their next step.
	/// </summary>
	private bool isTransitioning;
	/// <summary>
	/// While true, the UpdateDistance loop exits at its next check.
	/// </summary>
	private bool isResetting;
	/// <summary>
	/// Guard so that a second UpdateDistance call returns instead of running two loops that would
	/// count distance twice.
	/// </summary>
	private bool isUpdatingDistance;
	
	/// <summary>
	/// Set in ResetPlayer; DoGameOver reports Time.time minus this as play time.
	/// </summary>
	private float startTime;
	/// <summary>
	/// Starts at 0, so the first mission check happens once Time.time passes checkMissionDelay.
	/// </summary>
	private float checkMissionTime;
	public float checkMissionDelay = 4.0f;
	
	#region Event Implementation

    /// <summary>
    /// Each event is static and is null when nobody has subscribed, so every raise below is guarded
    /// by a null check.
    /// </summary>
    public delegate void GameOverHandler();
    public static event GameOverHandler OnGameOver;
	
	public delegate void MultiplierChangedHandler(int currentMultiplier);
	public static event MultiplierChangedHandler OnMultiplierChanged;
	
	public delegate void MultiplierProgressChangedHandler(float multiplierProgress);
	public static event MultiplierProgressChangedHandler OnMultiplierProgressChanged;
	
	public delegate void BonusPointsAwardedHandler(int pointsAwarded);
	public static event BonusPointsAwardedHandler OnBonusPointsAwarded;
	
	public delegate void PowerUpStartedHandler(CollectableType whichPowerUp);
	public static event PowerUpStartedHandler OnPowerUpStarted;
	
	public delegate void PowerUpEndedHandler(CollectableType whichPowerUp);
	public static event PowerUpEndedHandler OnPowerUpEnded;

    public delegate void GamePausedHandler();
    public static event GamePausedHandler OnGamePaused;
    public delegate void GameResumeHandler();
    public static event GameResumeHandler OnGameResumed;
	
	public delegate void HealthChangedHandler(int hitsRemaining);
	public static event HealthChangedHandler OnHealthChanged;

	public delegate void VehicleSwitchedHandler(GameObject activeVehicle);
    public static event VehicleSwitchedHandler OnVehicleSwitched;

    public delegate void ChopperTimeChangedHandler(float currentChopperTime);
    public static event ChopperTimeChangedHandler OnChopperTimeChanged;

    #endregion
    #region MonoBehaviour

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable; both lists must stay in step, or
    /// a disabled object would keep receiving static events.
    /// </summary>
    void OnEnable()
    {
        StatsMgr.OnSessionCoinsChanged += OnSessionCoinsChanged;
        VehicleCollisions.OnVehicleTookDamage += OnVehicleTookDamage;

		LevelManager.OnLevelReady += OnLevelReady;
		LevelManager.OnLevelRestart += OnLevelRestart;
    }

    void OnDisable()
    {
        StatsMgr.OnSessionCoinsChanged -= OnSessionCoinsChanged;
        VehicleCollisions.OnVehicleTookDamage -= OnVehicleTookDamage;

		LevelManager.OnLevelReady -= OnLevelReady;
		LevelManager.OnLevelRestart -= OnLevelRestart;
    }
	
	/// <summary>
	/// Registers this instance on Globals only when Globals.Instance exists; otherwise isDevBuild
	/// keeps its inspector value.
	/// </summary>
	void Awake()
	{
		if (Globals.Instance) {
			Globals.playerStateRedux = this;
			if (Globals.Instance.isDevBuild != isDevBuild) {
				isDevBuild = Globals.Instance.isDevBuild;
			}
		}
	}

    /// <summary>
    /// The order matters: groundVehicleMotor must be fetched before ResetPlayer writes its
    /// startingColumn. The default assignment of groundVehicle also raises OnVehicleSwitched.
    /// </summary>
    void Start()
    {
        if (currentVehicle == null)
        {
            currentVehicle = groundVehicle;
        }
        groundVehicleMotor = groundVehicle.GetComponent<VehicleRedux>();
        airVehicleExtras = airVehicle.GetComponent<ChopperExtras>();
		MenuManager = Globals.menuManager;
        ResetPlayer();
		
	}

    #endregion
    #region EVENT Handlers
    /// <summary>
    /// Receives the running coin total and scores only the change. For example, a previous total of
    /// 3 and a new total of 5 give 2 * 100 = 200 base points, times multiplierActual. The baseline
    /// moves even while paused or after game over, so those coins are never scored later.
    /// </summary>
    void OnSessionCoinsChanged(int sessionCoins)
    {
        int delta = sessionCoins - sessionCoinsPre;
        sessionCoinsPre = sessionCoins;
        if (isPaused || isGameOver)
        {
            return;
        }

        AddPoints(delta * COIN_VALUE);
    }

    /// <summary>
    /// Rebuilds the multiplier from the purchased powerupLevel_Multiplier, which also zeroes
    /// multiplierProgress.
    /// </summary>
    void OnVehicleTookDamage()
    {
		// Don't know what the use of this event is, but it causes the multiplier to reset when obstacles are hit!
        UpdateMultiplierBoost(StatsMgr.Instance.powerupLevel_Multiplier);
    }
    #endregion
    #region Game Session Actions

    /// <summary>
    /// Sequence: bank coins unless DoGameOver already did, clear session stats, stop every
    /// coroutine on this object, land the chopper at once if it is flying, then restore health,
    /// parenting and flags before ResetPlayer.
    /// </summary>
    void OnLevelRestart()
    {
        // After DoGameOver (a restart from the game-over menu) they are banked already.
        if (!isGameOver) {
            // Session coins move into the wallet before ClearStats_Session below wipes them.
            StatsMgr.Instance.coins_Wallet += StatsMgr.Instance.coins_Session;
            StatsMgr.Instance.UpdateStats_AllTime();
        }
        StatsMgr.Instance.ClearStats_Session();
        isGameOver = false;
        isResetting = true;
        isUpdatingDistance = false;
        // Stops UpdateDistance, CheckForMissionsAndRankIncrease, UpdateAirTime, any SwapVehicles
        // in progress and a resume countdown started by ResumeGamePrep.
        StopAllCoroutines();
		// Instant landing with no animation; assigning groundVehicle raises OnVehicleSwitched and
		// clears airVehicleFlying.
		if (currentVehicle == airVehicle) {
			airVehicle.SendMessage("SetIsFlying", false);
			groundVehicle.SendMessage("SetCamTarget");
		    shuttle.SetIsFollowing(true);
		    currentVehicle = groundVehicle;
		    airVehicle.SendMessage("StopVehicle");
	        airVehicle.SendMessage("SetVehicleVisible", false);
		}
        UpdateMultiplierBoost(StatsMgr.Instance.powerupLevel_Multiplier);
        // Plain assignment raises no event; ResetPlayer below raises OnHealthChanged through
        // DoResetHealth.
        groundVehicleHealth = airVehicleHealth = MAX_HITS;
		// Restores the parenting that a finished landing leaves: car detached, chopper at the
		// shuttle's origin.
		groundVehicle.transform.parent = null;
		airVehicle.transform.parent = shuttle.transform;
		airVehicle.transform.localPosition = Vector3.zero;
		
		isPaused = false;
		// StopAllCoroutines can cut off SwapVehicles before it clears this flag, so it is cleared
		// here.
		isTransitioning = false;
		isResetting = false;
		
        ResetPlayer();
    }
    /// <summary>
    /// Starts the per-run coroutines. UpdateDistance returns at once if a loop is already running.
    /// </summary>
    void OnLevelReady()
    {
        FlurryStartGame();
		StatsMgr.Instance.ClearStats_Session();

        StartCoroutine(UpdateDistance());
        StartCoroutine(CheckForMissionsAndRankIncrease());
		
        UpdateMultiplierBoost(StatsMgr.Instance.powerupLevel_Multiplier);
		
		StatsMgr.Instance.games_AllTime += 1;
    
    }

    /// <summary>
    /// Shared by Start and OnLevelRestart. Column 2 matches the default currentLane.
    /// </summary>
    void ResetPlayer()
    {
        DoResetHealth();
        UpdateMultiplierBoost(StatsMgr.Instance.powerupLevel_Multiplier);
        remainingChopperTime = sessionChopperTime;
        startTime = Time.time;

		groundVehicleMotor.startingColumn = 2;
    }
	#endregion
    #region Pausing and Resuming

    /// <summary>
    /// The event is raised before time stops. With timeScale 0, WaitForSeconds waits stop advancing
    /// and Time.deltaTime is 0, so the chopper countdown freezes; AddPoints also returns 0 while
    /// isPaused is set.
    /// </summary>
    public void PauseGame()
    {
        Debug.Log("Pausing game...");
        isPaused = true;
        if (OnGamePaused != null)
        {
            OnGamePaused();
        }
        Time.timeScale = 0.0f;
    }

    public void ResumeGame()
    {
        Debug.Log("Resuming game...");
        isPaused = false;
        if (OnGameResumed != null)
        {
            OnGameResumed();
        }
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// isGameOver is set first, so later DecrementHealth calls are ignored, the mission loop ends,
    /// and OnLevelRestart and DoMainMenu do not bank the coins a second time.
    /// </summary>
    public void DoGameOver()
    {
        Debug.Log("Game Over Man... Game Over!");
        isGameOver = true;
        Time.timeScale = 0.0f;
        MenuManager.DisplayInGameMenu(MenuManager_R.MenuPanel.GameOver);
        StatsMgr.Instance.coins_Wallet += StatsMgr.Instance.coins_Session;
		StatsMgr.Instance.UpdateStats_AllTime();
        if (OnGameOver != null)
        {
            OnGameOver();
        }
        // May open a name prompt whose callback posts later.
        PostScoreToLeaderboard();
		
		Dictionary<string, string> flurryParameters = new Dictionary<string, string>();
		flurryParameters.Add("score", StatsMgr.Instance.score_Session.ToString());
		
		float playTime = Time.time - startTime;
		// Play time is rounded to whole seconds before it is sent with the analytics event.
		flurryParameters.Add("playtime", Mathf.Round(playTime).ToString());
		FlurryBinding.logEventWithParameters("gameOver", flurryParameters, false);
    }
    /// <summary>
    /// Banks coins only if DoGameOver has not already done so. timeScale is restored because pause
    /// and game over leave it at 0, and the new scene would otherwise start frozen.
    /// </summary>
    public void DoMainMenu()
    {
		if (!isGameOver) {
	        StatsMgr.Instance.coins_Wallet += StatsMgr.Instance.coins_Session;
	        StatsMgr.Instance.UpdateStats_AllTime();
		}
        StatsMgr.Instance.ClearStats_Session();
        Time.timeScale = 1.0f;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// The countdown runs as a coroutine on this object and calls ResumeGame when it ends, so
    /// OnLevelRestart's StopAllCoroutines also cancels it.
    /// </summary>
    public void ResumeGamePrep()
    {
        // Delegated to ResumeCountdownScreen script.
        StartCoroutine(Globals.menuManager.Countdown.GetComponent<ResumeCountdownScreen>().StartCountdown(ResumeGame));
    }

    #endregion
    #region Update ChopperTime and Distance Coroutine
    /// <summary>
    /// Samples z positions every 0.1 s. Only the vehicle in use adds to its own session distance,
    /// and the other vehicle's baseline is moved to its current z so its travel is never counted.
    /// Score distance follows currentVehicle.
    /// </summary>
    IEnumerator UpdateDistance()
    {
        if (isUpdatingDistance)
        {
            yield break;
        }
        isUpdatingDistance = true;
        float _currentGroundZ = groundVehicle.transform.position.z;
        float _currentAirZ = airVehicle.transform.position.z;
        float _currentTotalZ = currentVehicle.transform.position.z;
        float _distanceClick = 0.0f;

        while (isUpdatingDistance && !isResetting)
        {
			// Air travel goes to distanceAir_Session and ground travel to distanceGround_Session.
			if (airVehicleFlying) {
	            float airDistDelta  = airVehicle.transform.position.z - _currentAirZ;
 	           _currentAirZ = airVehicle.transform.position.z;
				StatsMgr.Instance.distanceAir_Session += airDistDelta;
				// The hidden car rides along; what it travels now is no ground distance.
				_currentGroundZ = groundVehicle.transform.position.z;
			} else {
	            float groundDistDelta  = groundVehicle.transform.position.z - _currentGroundZ;
 	           _currentGroundZ = groundVehicle.transform.position.z;
				StatsMgr.Instance.distanceGround_Session += groundDistDelta;
				_currentAirZ = airVehicle.transform.position.z;
			}
			
            // Point progress is measured on whichever vehicle is current.
            if (currentVehicle)
			{
	            float totalDistDelta  = currentVehicle.transform.position.z - _currentTotalZ;
	            _currentTotalZ = currentVehicle.transform.position.z;
				_distanceClick += totalDistDelta;
            }
            // More than 40 accumulated units gives one base point (times the multiplier) and 0.01
            // of multiplier progress. Any remainder is dropped: 45 units score once and restart
            // from 0.
            if (_distanceClick > PlayerStateRedux.DISTANCE_PER_POINT_RATE*4.0f)
            {
                _distanceClick = 0.0f;
                AddPoints(1);
                DoMultiplierProgress(0.01f);
            }
            yield return new WaitForSeconds(PlayerStateRedux.DISTANCE_PER_POINT_RATE/100.0f);
        }
    }
    /// <summary>
    /// Counts flight time down once per frame and reports each value. When it reaches 0 or below,
    /// it calls SwitchVehicles to land. SwitchVehicles starts it by name so that
    /// StopCoroutine("UpdateAirTime") can stop it.
    /// </summary>
    IEnumerator UpdateAirTime()
    {
        while (remainingChopperTime >= 0.0f)
        {
            remainingChopperTime -= Time.deltaTime;
            if (OnChopperTimeChanged != null)
            {
                OnChopperTimeChanged(remainingChopperTime);
            }
            if (remainingChopperTime <= 0.0f)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        SwitchVehicles();
    }
    #endregion
    #region Stats and Mission Check Coroutine
    /// <summary>
    /// The value reported is the multiplied amount AddPoints returns; a FruitStand at
    /// multiplierActual 4 reports 4000, and 0 while paused.
    /// </summary>
    public void AwardBonusPoints(BonusPointType type)
    {
        int pointsAwarded = 0;
        switch (type)
        {
            case BonusPointType.HangTime:
                pointsAwarded = AddPoints(PlayerStateRedux.COIN_VALUE);
                break;
            case BonusPointType.FruitStand:
                pointsAwarded = AddPoints(1000);
                break;
            case BonusPointType.Cone:
                pointsAwarded = AddPoints(20);
                break;
        }
        if (OnBonusPointsAwarded != null)
        {
            OnBonusPointsAwarded(pointsAwarded);
        }
    }

    #endregion
    #region Public Methods called by CollisionSenders
    /// <summary>
    /// Any hit first drops the multiplier back to its purchased base. Health then falls only on the
    /// vehicle in use, and the game ends at 0 or below. If currentVehicle is neither vehicle, only
    /// the multiplier resets.
    /// </summary>
    public void DecrementHealth()
    {
        if (isGameOver)
        {
            return;
        }
        UpdateMultiplierBoost(StatsMgr.Instance.powerupLevel_Multiplier);
        if (currentVehicle == groundVehicle)
        {
            groundVehicleHealth--;
            if (OnHealthChanged != null)
            {
                OnHealthChanged(groundVehicleHealth);
            }
            if (groundVehicleHealth <= 0)
            {
                DoGameOver();
            }
        }
        else if (currentVehicle == airVehicle)
        {
            airVehicleHealth--;
            if (OnHealthChanged != null)
            {
                OnHealthChanged(airVehicleHealth);
            }
            if (airVehicleHealth <= 0)
            {
                DoGameOver();
            }
        }
    }
    #endregion
    /// <summary>
    /// Returns what was actually added: pointsToAdd times multiplierActual, or the raw amount when
    /// applyMultiplier is false, and 0 while paused. Game over does not block it here;
    /// OnSessionCoinsChanged checks that itself.
    /// </summary>
    int AddPoints(int pointsToAdd, bool applyMultiplier = true)
    {
        if (isPaused)
        {
            return 0;
        }
        int multipliedPointsToAdd = pointsToAdd;
        if (applyMultiplier)
        {
            multipliedPointsToAdd = pointsToAdd * multiplierActual;
        }
        StatsMgr.Instance.score_Session += multipliedPointsToAdd;
        return multipliedPointsToAdd;
    }

    /// <summary>
    /// Any debugDifficultyLevel other than -1 wins. Otherwise the level comes from
    /// distanceTotal_Session against strict thresholds of 2000, 4000 and 6000: 4500 gives 2, and
    /// exactly 2000 gives 0.
    /// </summary>
    public int GetDifficultyLevel()
    {
		if (debugDifficultyLevel != -1) {
			return debugDifficultyLevel;
		}

        float thirdDifficulty = 2000.0f;

        if (StatsMgr.Instance.distanceTotal_Session > thirdDifficulty * 3.0f)
        {
            Debug.Log("Difficulty level: 3");
            return 3;
        }
        if (StatsMgr.Instance.distanceTotal_Session > thirdDifficulty * 2.0f)
        {
            Debug.Log("Difficulty level: 2");
            return 2;
        }
        if (StatsMgr.Instance.distanceTotal_Session > thirdDifficulty)
        {
            Debug.Log("Difficulty level: 1");
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Runs every frame until game over but validates missions at most once per checkMissionDelay
    /// seconds of scaled time, so checks also wait while paused.
    /// </summary>
    IEnumerator CheckForMissionsAndRankIncrease()
    {
        while (!isGameOver)
        {
            if (Time.time > checkMissionTime + checkMissionDelay)
            {
                MissionMgr.Instance.ValidateCurrentRankMissionsAgainstStats();
                MissionMgr.Instance.CheckForRankIncrease();
                checkMissionTime = Time.time;
            }

            yield return new WaitForEndOfFrame();
        }
    }

    #region POWER UP Helper Methods
    /// <summary>
    /// Applies each pickup's stat or effect. Every type, including unlisted ones, then logs an
    /// analytics event with the type's name.
    /// </summary>
    public void PowerUpCollected(CollectableType someCollectable)
    {
        switch (someCollectable)
        {
            case CollectableType.HealthBoostSmall:
                DoIncrementHealth();
                StatsMgr.Instance.healthTokenCount_Session += 1;
                break;
            case CollectableType.HealthBoostLarge:
                DoResetHealth();
                StatsMgr.Instance.healthTokenCount_Session += 1;
                break;
            case CollectableType.MultiplierBoost:
                // Raises the session multiplier level by one; UpdateMultiplierBoost turns it into
                // the actual factor.
                UpdateMultiplierBoost(StatsMgr.Instance.multiplier_Session + 1);
                break;
            case CollectableType.VehicleSwap:
                DoVehicleTokenCollected();
                break;
            case CollectableType.Invincible:
                StatsMgr.Instance.invincibilityCount_Session++;
                break;
            case CollectableType.SpeedBoostSmall:
                StatsMgr.Instance.boostSpeedCount_Session++;
                break;
            case CollectableType.SpeedBoostLarge:
                StatsMgr.Instance.boostSpeedMegaCount_Session++;
                break;
            case CollectableType.CoinMagnet:
                StatsMgr.Instance.magnetCount_Session++;
                break;
            default:
                break;
        }
		
		Dictionary<string, string> flurryParameters = new Dictionary<string, string>();
		flurryParameters.Add("powerup", someCollectable.ToString());

		FlurryBinding.logEventWithParameters("PowerupCollected", flurryParameters, false);
    }

    /// <summary>
    /// Adds one hit to the current vehicle. If the ground vehicle is current but already at
    /// MAX_HITS, the else branch runs and may raise the air vehicle's health instead.
    /// </summary>
    void DoIncrementHealth()
    {
        if (_currentVehicle == groundVehicle && groundVehicleHealth < MAX_HITS)
        {
            groundVehicleHealth++;
            if (OnHealthChanged != null)
            {
                OnHealthChanged(groundVehicleHealth);
            }
        }
        else if (airVehicleHealth < MAX_HITS)
        {
            airVehicleHealth++;
            if (OnHealthChanged != null)
            {
                OnHealthChanged(airVehicleHealth);
            }
        }
    }

    /// <summary>
    /// Refills both vehicles and raises a single OnHealthChanged with MAX_HITS.
    /// </summary>
    void DoResetHealth()
    {
        groundVehicleHealth = MAX_HITS;
        airVehicleHealth = MAX_HITS;
        if (OnHealthChanged != null)
        {
            OnHealthChanged(MAX_HITS);
        }
    }

    /// <summary>
    /// Maps a session level n to a score factor: 2n up to level 6 (3 gives 6), then 13, 14 and 15
    /// for levels 7 to 9. Levels above 9 give 2n, which the setter clamps to 15, and 0 or less
    /// clamps to 1. The event carries the level, not the factor.
    /// </summary>
    void UpdateMultiplierBoost(int newValue)
    {
		StatsMgr.Instance.multiplier_Session = newValue;
		multiplierProgress = 0.0f;
        multiplierActual = StatsMgr.Instance.multiplier_Session * 2;
        if (StatsMgr.Instance.multiplier_Session > 6) {
	        switch (StatsMgr.Instance.multiplier_Session) {
	            case 7:
	                multiplierActual = 13;
	                break;
	            case 8:
	                multiplierActual = 14;
	                break;
	            case 9:
	                multiplierActual = 15;
	                break;
	            default:
	                break;
	        }
		}

        if (OnMultiplierChanged != null)
        {
            OnMultiplierChanged(StatsMgr.Instance.multiplier_Session);
        }
    }

    /// <summary>
    /// Progress reaching 1.0 (about a hundred 0.01 steps from UpdateDistance) moves up one level.
    /// Once the factor is at 15, progress keeps growing past 1 and is reported as-is.
    /// </summary>
    void DoMultiplierProgress(float amount)
    {
        multiplierProgress += amount;
        if (multiplierProgress >= 1.0f && multiplierActual < 15)
        {
            UpdateMultiplierBoost(StatsMgr.Instance.multiplier_Session + 1);
            multiplierProgress = 0.0f;
        }

        if (OnMultiplierProgressChanged != null)
        {
            OnMultiplierProgressChanged(multiplierProgress);
        }
    }

    /// <summary>
    /// On the ground, the token is counted and a take-off starts.
    /// </summary>
    void DoVehicleTokenCollected()
    {
        // A token met during the take-off adds flight time too.
        if (currentVehicle == airVehicle || isTransitioning)
        {
			BoostChopperTime();
        }
        else
        {
			StatsMgr.Instance.vehicleToken_Session++;
            SwitchVehicles();
        }
    }
	
	/// <summary>
	/// Adds 10 seconds, capped at the full allowance: 25 becomes 30, and 12 becomes 22.
	/// </summary>
	void BoostChopperTime() {
		remainingChopperTime += 10;
		if (remainingChopperTime > sessionChopperTime) remainingChopperTime = sessionChopperTime;
	}
	
	#endregion 
	
	/// /////////////
	/// Power ups
	/// /////////////
	
    public void PowerUpStarted(CollectableType whichPowerUp)
    {
        // Passes the type to subscribers before the switch below.
        if (OnPowerUpStarted != null)
        {
            OnPowerUpStarted(whichPowerUp);
        }
        switch (whichPowerUp)
        {
            case CollectableType.SpeedBoostSmall:
                break;
            case CollectableType.SpeedBoostLarge:
                break;
            case CollectableType.CoinMagnet:
                break;
            case CollectableType.Invincible:
                break;
            default:
                break;
        }
    }

    public void PowerUpEnded(CollectableType whichPowerUp)
    {
        // Passes the type to subscribers before the switch below.
        if (OnPowerUpEnded != null)
        {
            OnPowerUpEnded(whichPowerUp);
        }
        switch (whichPowerUp)
        {
            case CollectableType.SpeedBoostSmall:
                break;
            case CollectableType.SpeedBoostLarge:
                break;
            case CollectableType.CoinMagnet:
                break;
            case CollectableType.Invincible:
                break;
            default:
                break;
        }
    }
	
    /// <summary>
    /// Looks up the purchased upgrade level for the four timed power-ups; any other type uses level
    /// 0. Level 2 gives 5 + 4 = 9 seconds.
    /// </summary>
    public float GetPowerUpDuration(CollectableType someCollectable)
    {
        int powerUpLevel = 0;
        switch (someCollectable)
        {
            case CollectableType.SpeedBoostSmall:
                powerUpLevel = StatsMgr.Instance.powerupLevel_BoostSpeed;
                break;
            case CollectableType.SpeedBoostLarge:
                powerUpLevel = StatsMgr.Instance.powerupLevel_BoostSpeedMega;
                break;
            case CollectableType.CoinMagnet:
                powerUpLevel = StatsMgr.Instance.powerupLevel_MagnetCoin;
                break;
            case CollectableType.Invincible:
                powerUpLevel = StatsMgr.Instance.powerupLevel_Invincibility;
                break;
            default:
                break;
        }
        return CalculatePowerUpDuration(powerUpLevel);
    }

    /// <summary>
    /// Levels outside 0..3 fall back to the base duration.
    /// </summary>
    private float CalculatePowerUpDuration(int powerUpLevel)
    {
        switch (powerUpLevel)
        {
            case 0:
                return BASE_POWER_UP_DURATION;
            case 1:
                return BASE_POWER_UP_DURATION + 1.0f;
            case 2:
                return BASE_POWER_UP_DURATION + 4.0f;
            case 3:
                return BASE_POWER_UP_DURATION + 7.0f;
            default:
                return BASE_POWER_UP_DURATION;
        }
    }
	
	/// <summary>
	/// Reads the stored vehicle code (0 when unset) and maps it to a label for the start-of-game
	/// analytics event; unknown codes get the same label as the last listed case.
	/// </summary>
	private void FlurryStartGame() {
		Dictionary<string, string> flurryParameters = new Dictionary<string, string>();
	
		int selectedVehicle = PlayerPrefs.GetInt("selectedVehicle");
		string vehicleName = "2012";
		switch (selectedVehicle) {
			case (int)VehicleCode._2001_RIDGELINE:
				vehicleName = "2001";
				break;
			case (int)VehicleCode._2010_PILOT:
				vehicleName = "2010";
				break;
			case (int)VehicleCode._2012_RIDGELINE:
				vehicleName = "2012";
				break;
			default:
				vehicleName = "2012";
				break;
		}
		flurryParameters.Add("vehicle", vehicleName);
		
		FlurryBinding.logEventWithParameters("GameStart", flurryParameters, false);
	}

    #region LEADERBOARDS
    /// <summary>
    /// Uses the saved player name, or asks for one. The callback runs after the dialog closes and
    /// reads score_Session at that moment. Cancel or an empty entry posts nothing and saves no
    /// name, so the prompt appears again at the next game over.
    /// </summary>
    void PostScoreToLeaderboard()
    {
        string leaderboardPlayerName = PlayerPrefs.GetString("setting_playername", string.Empty);
        if (string.IsNullOrEmpty(leaderboardPlayerName))
        {
            NativeDialogs.Instance.ShowPromptMessageBox
            ("Enter your player name", "", new string[] { "Ok", "Cancel" }, delegate(string prompt, string button)
             {
                 if (button != "Cancel" && !string.IsNullOrEmpty(prompt))
                 {
                     leaderboardPlayerName = prompt;
                     PlayerPrefs.SetString("setting_playername", leaderboardPlayerName);
                     PostScoreToAndroidLeaderboard(leaderboardPlayerName, StatsMgr.Instance.score_Session);
                 }
                 else
                 {
                     Debug.Log("Leaderboards: No player name found or entered!");
                 }
             }
             );
        }
        else
        {
            PostScoreToAndroidLeaderboard(leaderboardPlayerName, StatsMgr.Instance.score_Session);
        }
    }

    /// <summary>
    /// Uses the first iXHighScoreBinding found in the scene and posts the name, then the score as
    /// text, as two coroutines on this object.
    /// </summary>
    void PostScoreToAndroidLeaderboard(string playerName, float someScore)
    {
        iXHighScoreBinding highScore = (iXHighScoreBinding)FindObjectOfType(typeof(iXHighScoreBinding));
        StartCoroutine(highScore.postPlayerName(playerName, SystemInfo.deviceModel, Application.systemLanguage.ToString(),
                                                1));
        StartCoroutine(highScore.postPlayerScore(playerName, someScore.ToString(), "1"));

		Debug.Log("Posting to leaderboard, name: " + playerName + ", with score: " + someScore.ToString());
    }
	#endregion
    #region VEHICLE SWITCHING
    /// <summary>
    /// The direction comes from currentVehicle: from the ground it refills flight time and starts
    /// the countdown, otherwise it zeroes the time and stops the countdown. Both vehicles are
    /// refilled to full health before the animation starts.
    /// </summary>
    public void SwitchVehicles()
    {
        // A switch already under way (the chopper button tapped again) would start a second timer.
        if (isTransitioning)
        {
            return;
        }
        if (currentVehicle == groundVehicle)
        {
            remainingChopperTime = sessionChopperTime;
            StartCoroutine("UpdateAirTime");
        }
        else
        {
            remainingChopperTime = 0.0f;
            StopCoroutine("UpdateAirTime");
        }
        DoResetHealth();
        StartCoroutine(SwapVehicles());
    }

	/// <summary>
	/// A take-off runs three timed stages of 2 s, 1 s and 1 s, and a landing runs two 1 s stages,
	/// each stepping on FixedUpdate. Every step checks isTransitioning so that clearing it abandons
	/// the animation. raycastDelay is 0 while the swap runs and 0.25 after it finishes.
	/// </summary>
	IEnumerator SwapVehicles()
	{
		if (isTransitioning) {
			yield break;
		}
		isTransitioning = true;

        shuttle.raycastDelay = 0.0f;
		if (_currentVehicle == groundVehicle)
		{
			airVehicle.SendMessage("StartVehicle");
			airVehicle.SendMessage("SetEnabledOnAllColliders", false);
			// Parenting the chopper to the car makes the later local-space stage follow the moving
			// car.
			airVehicle.transform.parent = groundVehicle.transform;
			airVehicle.SendMessage("IgnoreVehicleColliders");
	        airVehicle.SendMessage("DoOpenHatch", true);
			groundVehicleMotor.SendMessage("DoFlicker", 3f);
			
			float t;
			float duration = 2f;

			// Each step lerps from the current pose, not a fixed start, so the motion eases in.
			// The snap after the loop sets the exact pose because t may stop short of duration.
			for (t = 0f; t < duration; t += Time.deltaTime) {
				if (!isTransitioning) {
					yield break;
				}
				airVehicle.transform.position = Vector3.Lerp(airVehicle.transform.position, groundVehicleMotor.chopperTransitionStage1.position, t / duration);
                // The target tilt uses only the x and y of the ground normal under the shuttle.
                airVehicle.transform.rotation = Quaternion.Lerp(airVehicle.transform.rotation, Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f)), t / duration);
				yield return new WaitForFixedUpdate();
			}
			airVehicle.transform.position = groundVehicleMotor.chopperTransitionStage1.position;
            airVehicle.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f));

			duration = 1f;
			// Stage 2 lerps in the car's local space from a fixed start, so it is linear relative
			// to the car.
			Vector3 startLocalPos = airVehicle.transform.localPosition;
			for (t = 0f; t < duration; t += Time.deltaTime) {
				if (!isTransitioning) {
					yield break;
				}
				airVehicle.transform.localPosition = Vector3.Lerp(startLocalPos, airVehicle.transform.parent.InverseTransformPoint(groundVehicleMotor.chopperTransitionStage2.position), t / duration);
                airVehicle.transform.rotation = Quaternion.Lerp(airVehicle.transform.rotation, Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f)), t / duration);
				yield return new WaitForFixedUpdate();
			}
			airVehicle.transform.localPosition = airVehicle.transform.parent.InverseTransformPoint(groundVehicleMotor.chopperTransitionStage2.position);
            airVehicle.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f));
			airVehicle.SendMessage("IgnoreVehicleColliders");
			airVehicle.SendMessage("SetCamTarget");
			// Raises OnVehicleSwitched, refills chopper time and sets airVehicleFlying through the
			// setter.
			currentVehicle = airVehicle;

			groundVehicleMotor.TransitionPre();
			groundVehicleMotor.startingColumn = currentLane;
	        groundVehicleMotor.transform.rotation = Quaternion.identity; // This needs to fix itself elsewhere when transitioned in
			// The parenting is flipped: the chopper goes back under the shuttle and the car rides
			// under the chopper at groundTransitionOutStage1.
			airVehicle.transform.parent = shuttle.transform;
			groundVehicle.transform.parent = airVehicle.transform;
			groundVehicle.transform.localPosition = airVehicleExtras.groundTransitionOutStage1.localPosition;
			groundVehicle.SendMessage("ClearCubePosition");
			// The shuttle stops following while the chopper flies; landing and OnLevelRestart turn
			// following back on.
			shuttle.SetIsFollowing(false);
			airVehicle.SendMessage("DoOpenHatch", false);

			duration = 1f;
			startLocalPos = airVehicle.transform.localPosition;
			// Stage 3 slides the chopper to the shuttle's origin, then it is snapped there
			// exactly.
			for (t = 0f; t < duration; t += Time.deltaTime) {
				if (!isTransitioning) {
					yield break;
				}
				airVehicle.transform.localPosition = Vector3.Lerp(startLocalPos, Vector3.zero, t / duration);
				yield return new WaitForFixedUpdate();
			}
			airVehicle.transform.localPosition = Vector3.zero;
			airVehicle.SendMessage("IgnoreVehicleColliders");
			airVehicle.SendMessage("SetEnabledOnAllColliders", true);
			groundVehicle.SendMessage("SetVehicleVisible", false);
			groundVehicle.transform.localPosition = Vector3.zero;
		}
		else // Transitioning IN to ground vehicle
		{
			// Landing: the chopper is moved toward a point 2 units above shuttle.roadContactPos,
			// which is recomputed each step because the contact point moves.
			airVehicle.SendMessage("SetIsFlying", false);
	        airVehicle.SendMessage("DoOpenHatch", true);
	        airVehicle.SendMessage("IgnoreVehicleColliders");
	        groundVehicle.transform.localPosition = Vector3.zero;
			groundVehicle.SendMessage("SetCamTarget");
			
					float t;
					float duration = 1f;
					Vector3 targetPos = shuttle.roadContactPos;
					
					for (t = 0f; t < duration; t += Time.deltaTime) {
						if (!isTransitioning) {
							yield break;
						}
						targetPos = new Vector3(shuttle.roadContactPos.x, shuttle.roadContactPos.y + 2f, shuttle.roadContactPos.z);
						airVehicle.transform.position = Vector3.Lerp(airVehicle.transform.position, targetPos, t / duration);
		                airVehicle.transform.rotation = Quaternion.Lerp(airVehicle.transform.rotation, Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f)), t / duration);
						yield return new WaitForFixedUpdate();
					}
					airVehicle.transform.position = new Vector3(shuttle.roadContactPos.x, shuttle.roadContactPos.y + 2f, shuttle.roadContactPos.z);
	                airVehicle.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f));
					
					// Stage 2 holds the chopper over the road while the car is lowered on a
					// straight line between the two transition points on airVehicleExtras,
					// matching the chopper's rotation.
					groundVehicle.SendMessage("SetVehicleVisible", true);
					groundVehicle.transform.localPosition = Vector3.zero;
					duration = 1f;

					// Begin 2nd part of transition
      	            for (t = 0f; t < duration; t += Time.deltaTime) {
						if (!isTransitioning) {
							yield break;
						}
  	                	airVehicle.transform.position = new Vector3(shuttle.roadContactPos.x, shuttle.roadContactPos.y + 2f, shuttle.roadContactPos.z);
      	            	airVehicle.transform.rotation = Quaternion.Lerp(airVehicle.transform.rotation, Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f)), t / duration);
						groundVehicle.transform.position = Vector3.Lerp(airVehicleExtras.groundTransitionOutStage1.position, airVehicleExtras.groundTransitionOutStage2.position, t / duration);
						groundVehicle.transform.rotation = airVehicle.transform.rotation;
						yield return new WaitForFixedUpdate();
					}

					airVehicle.transform.rotation = Quaternion.FromToRotation(Vector3.up, new Vector3(shuttle.hitGround.normal.x, shuttle.hitGround.normal.y, 0.0f));
	                groundVehicle.transform.position = airVehicleExtras.groundTransitionOutStage2.position;
					groundVehicle.transform.rotation = airVehicle.transform.rotation;
					// The car is detached and the chopper goes back under the shuttle before
					// currentVehicle changes, so handlers see the final parenting.
					shuttle.SetIsFollowing(true);
			
	                airVehicleExtras.SetEnabledOnAllColliders(false);
					groundVehicle.transform.parent = null;
					airVehicle.transform.parent = shuttle.transform;
					
					currentVehicle = groundVehicle;
			
					// TransitionPost runs after currentVehicle is already the ground vehicle.
					groundVehicleMotor.TransitionPost();	
			
					airVehicle.transform.localPosition = Vector3.zero;
					airVehicle.SendMessage("SetVehicleVisible", false);
					airVehicle.SendMessage("ToggleAudio", false);
		}
        // Reached only when no stage was abandoned.
        shuttle.raycastDelay = 0.25f;
		isTransitioning = false;
	}
	
    #endregion
}
