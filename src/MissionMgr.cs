/*
 * Tracks mission progress through a ladder of ranks, where missions are achievement definitions
 * and each rank is one achievement category. When the single instance is enabled, it restores
 * completed flags and the current rank index from PlayerPrefs into the achievement system. It then
 * listens for completions so that each newly completed achievement gets its own saved flag.
 * ValidateCurrentRankMissionsAgainstStats tests the current rank's unfinished missions against
 * StatsMgr values, picking the stat by text found in each definition's incompleteDescription, and
 * then raises OnMissionsValidated. CheckForRankIncrease advances the rank once the completed count
 * reaches the rank's mission count, and OnRankIncrease is broadcast before the index changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Achievement;

public class MissionMgr : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to be enabled; later instances leave it as it is and do no setup.
	/// </summary>
	public static MissionMgr Instance;
	
	public delegate void RankIncreaseEvent(AchievementCategory newRank);
	public static event RankIncreaseEvent OnRankIncrease;
	public delegate void MissionsValidatedEvent();
	public static event MissionsValidatedEvent OnMissionsValidated;
	public delegate void MissionCompletedEvent(AchievementDefinition mission);
	public static event MissionCompletedEvent OnMissionCompleted;

	public Dictionary<string, Rank> missions = new Dictionary<string, Rank>();
	
	/// <summary>
	/// Clamped to 1..10 by AdvanceRank; it drives the currentRank getter and every rank-scoped
	/// query in this class.
	/// </summary>
	private int currentRankIndex = 1; //id of the current rank's achievement category
	/// <summary>
	/// The getter looks the category up again from currentRankIndex on each read, and the setter
	/// stores the given category's id under missions_currentRankIndex so LoadSavedMissionProgress
	/// can read it back.
	/// </summary>
	public AchievementCategory currentRank
	{
		get { return AchievementManager.Instance.getCategoryById(currentRankIndex); }
		set 
		{
			_currentRank = value;
			PlayerPrefs.SetInt("missions_currentRankIndex", _currentRank.id);
		}
	}
	private AchievementCategory _currentRank;
	
	/// <summary>
	/// Completed count over the current rank's definition count: 3 completed of 5 definitions gives
	/// "3/5", while a debug override of 7 would show "7/5".
	/// </summary>
	public string missionsCompletedOfTotal
	{
		get
		{
			return GetMissionsCompletedCount().ToString() + "/" + GetRankDefinitions(currentRankIndex).Count.ToString();
		}
	}
	
	/// <summary>
	/// When true, validation logs each mission it checks along with its float condition and
	/// completed state.
	/// </summary>
	public bool showDebugInfo = false;
	public int debugCompletedCountOverride = 0; //set from inspector during debugging if we want to simulate a certain number of missions being completed
	
	void OnEnable()
	{
		// Stops a second enabled instance from reloading saved state or subscribing the
		// achievement callbacks a second time.
		if(Instance)
			return;

		// Setup goes through AchievementManager.Instance, so that manager must already exist when
		// this component is enabled.
		Instance = this;
		
		//load save state
		LoadSavedMissionProgress();
		
		//listen for achievement events
		AchievementManager.Instance.onComplete += OnAchievementComplete;
		AchievementManager.Instance.onFloatProgress += OnAchievementProgressFloat;
		AchievementManager.Instance.onIntProgress += OnAchievementProgressInt;
	}
	
	//call back for the Achievement system
	void OnAchievementComplete(AchievementDefinition def)
	{
		// Stores 1 under the definition's name, the exact value LoadSavedMissionProgress checks
		// for; Save writes PlayerPrefs out immediately.
		PlayerPrefs.SetInt(def.name, 1);//mark it as completed in save file
		PlayerPrefs.Save();
	}
	
	//call back for the Achievement system
	void OnAchievementProgressFloat(AchievementDefinition def, float actualValue, float progressValue)
	{
	}
	
	//call back for the Achievement system
	void OnAchievementProgressInt(AchievementDefinition def, int actualValue, int progressValue)
	{
	}
	
	//load saved missions progress upon launch
	//NOTE: Missions and Achievements are both loaded into the same "Achievements" system
	void LoadSavedMissionProgress()
	{
		//step through mission defintions and load up their saved 'completion' state into Achievement system
		foreach(AchievementDefinition def in AchievementManager.Instance.Definitions)
		{
			// A missing key defaults to 0, so only a stored 1 restores a definition as completed.
			if(PlayerPrefs.GetInt(def.name, 0) == 1)
			{
				AchievementManager.Instance.MarkCompleted(def.name);
			}
		}

		// Falls back to rank 1 when no rank has been saved.
		currentRankIndex = PlayerPrefs.GetInt("missions_currentRankIndex", 1);
		// Assigning through the setter writes the loaded id straight back to PlayerPrefs.
		currentRank = AchievementManager.Instance.getCategoryById(currentRankIndex);
	}

	//step through all of our player stats and check them against the missions. try and find any completed but still incomplete missions
	public void ValidateCurrentRankMissionsAgainstStats()
	{
		AchievementVariable<float>	floatToComplete = new AchievementVariable<float>("SomeFloatAchievementName");
		AchievementVariable<int>	intToComplete = new AchievementVariable<int>("SomeIntAchievementName");

		// Only the current rank's definitions are checked, and GetRankDefinitions builds a fresh
		// list for this pass.
		foreach(AchievementDefinition def in GetRankDefinitions(currentRankIndex))
		{
			if(showDebugInfo){
				Debug.Log("Validating mission: "+def.name + " with condition: "+def.conditionFloatValue+ " yet completed: "+AchievementManager.Instance.GetAchievementState(def.name).completed);
			}
			// Skips missions the achievement system already reports as completed, such as those
			// restored at launch, so they are not counted again.
			if(AchievementManager.Instance.GetAchievementState(def.name).completed)
				continue; 

			// Each test below is an independent substring check, so one definition can match
			// several of them; this flag still makes the mission count only once.
			bool markComplete = false;

			//check all stats currently gathered and located in StatsMgr
			
			if(def.incompleteDescription.Contains("Player Ground Distance") && !def.incompleteDescription.Contains("And No Coins") && StatsMgr.Instance.distanceGround_Session >= def.conditionFloatValue)
			{
				floatToComplete = new AchievementVariable<float>(def.name);
				floatToComplete.Value = def.conditionFloatValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Player Flight Distance") && StatsMgr.Instance.distanceAir_Session >= def.conditionFloatValue)
			{
				floatToComplete = new AchievementVariable<float>(def.name);
				floatToComplete.Value = def.conditionFloatValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Player Total Distance") && StatsMgr.Instance.distanceTotal_Session >= def.conditionFloatValue)
			{
				floatToComplete = new AchievementVariable<float>(def.name);
				floatToComplete.Value = def.conditionFloatValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Player Biggest Hang Time") && StatsMgr.Instance.hangTime_Session >= def.conditionFloatValue)
			{
				floatToComplete = new AchievementVariable<float>(def.name);
				floatToComplete.Value = def.conditionFloatValue;
				markComplete = true;
			}


			if(def.incompleteDescription.Contains("Player Coins") && StatsMgr.Instance.coins_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Cones Hit") && StatsMgr.Instance.cones_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			// Compares against the all-time games count rather than a session value, so progress
			// on this mission carries over between sessions.
			if(def.incompleteDescription.Contains("Level Restarts") && StatsMgr.Instance.games_AllTime >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			// Such descriptions also contain "Player Ground Distance", which is why the earlier
			// ground check excludes "And No Coins"; here coins_Session must be exactly 0.
			if(def.incompleteDescription.Contains("Player Ground Distance And No Coins") && StatsMgr.Instance.distanceTotal_Session >= def.conditionFloatValue && StatsMgr.Instance.coins_Session == 0)
			{
				floatToComplete = new AchievementVariable<float>(def.name);
				floatToComplete.Value = def.conditionFloatValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Invincibility Shields Used") && StatsMgr.Instance.invincibilityCount_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Speed Boosts Used") && StatsMgr.Instance.boostSpeedCount_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Mega Boosts Used") && StatsMgr.Instance.boostSpeedMegaCount_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Magnets Used") && StatsMgr.Instance.magnetCount_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Health Tokens Used") && StatsMgr.Instance.healthTokenCount_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Vehicle Tokens Collected") && StatsMgr.Instance.vehicleToken_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			//vehicle tokens has a persistent "alltime" width.. but we don't need it after we reach "x" Vehicle Tokens, so we can reset the value
			//to 0 (we need to persist the wallet, but the missions are another matter)
			if(def.incompleteDescription.Contains("Vehicle Tokens Cumulative") && StatsMgr.Instance.vehicleToken_AllTime >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;

				//now reset it to zero
				StatsMgr.Instance.vehicleToken_AllTime = 0;
				// The reset is saved at once, and any later definition in this same pass that
				// reads vehicleToken_AllTime sees 0.
				StatsMgr.Instance.SaveStats_AllStored();
			}

			if(def.incompleteDescription.Contains("Player Speed Boost Upgrade Level") && StatsMgr.Instance.powerupLevel_BoostSpeed >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Player Mega Boost Upgrade Level") && StatsMgr.Instance.powerupLevel_BoostSpeedMega >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Player Invincibility Boost Level") && StatsMgr.Instance.powerupLevel_Invincibility >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Player Magnet Boost Level") && StatsMgr.Instance.powerupLevel_MagnetCoin >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			// Passes only when all five upgrade levels reach the threshold; for example, with a
			// threshold of 3, a single level at 2 fails the whole test.
			if(def.incompleteDescription.Contains("greater-than-equal-of-many") && 
			   StatsMgr.Instance.powerupLevel_BoostSpeed >= def.conditionIntValue && 
			   StatsMgr.Instance.powerupLevel_BoostSpeedMega >= def.conditionIntValue && 
			   StatsMgr.Instance.powerupLevel_Invincibility >= def.conditionIntValue && 
			   StatsMgr.Instance.powerupLevel_MagnetCoin >= def.conditionIntValue && 
			   StatsMgr.Instance.powerupLevel_Multiplier >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			if(def.incompleteDescription.Contains("Player Points") && StatsMgr.Instance.score_Session >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}

			// Reads the counter that is incremented further down, so a mission matched earlier in
			// this pass can already count toward a later definition.
			if(def.incompleteDescription.Contains("Missions Completed") && StatsMgr.Instance.missionsCompleted >= def.conditionIntValue)
			{
				intToComplete = new AchievementVariable<int>(def.name);
				intToComplete.Value = def.conditionIntValue;
				markComplete = true;
			}


			if(markComplete)
			{
				// Incremented once per matched definition, however many conditions that definition
				// met.
				StatsMgr.Instance.missionsCompleted++;

				if(OnMissionCompleted != null)
					OnMissionCompleted(def);

				Debug.Log("Mission complete: "+def.name);
			}
		}

		// Raised after the loop even when nothing completed or the rank has no missions.
		if(OnMissionsValidated != null)
			OnMissionsValidated();
	}
	
	/// <summary>
	/// Linear scan that keeps the definitions whose categoryId equals the category for rankIndex;
	/// order follows Definitions, and the list is empty when nothing matches.
	/// </summary>
	public List<AchievementDefinition>  GetRankDefinitions(int rankIndex)
	{
		AchievementCategory cat = AchievementManager.Instance.getCategoryById(rankIndex);
		List<AchievementDefinition> defs = new List<AchievementDefinition>();
		
		foreach(AchievementDefinition def in AchievementManager.Instance.Definitions)
		{
			if(def.categoryId == cat.id)
			{
				defs.Add(def);
			}
		}
		
		return defs;
	}
	
	/// <summary>
	/// A rank with no definitions advances at once because 0 &gt;= 0, and a positive debug override
	/// can also force the advance.
	/// </summary>
	public void CheckForRankIncrease()
	{
		//see if the current mission is complete
		if(GetMissionsCompletedCount() >= GetRankDefinitions(currentRankIndex).Count)
			AdvanceRank();
	}
	
	/// <summary>
	/// Moves on one rank without checking the missions; the missions screen's debug button sends it.
	/// </summary>
	public void AdvanceRank()
	{
		// From rank 4 this gives 5; from rank 10 the clamp keeps it at 10, so listeners receive
		// the same category and the rank stays where it is.
		int newRankIndex = currentRankIndex + 1;
		newRankIndex = Mathf.Clamp(newRankIndex, 1, 10); //don't go beyond the rank definitions
		AchievementCategory newCat = AchievementManager.Instance.getCategoryById(newRankIndex);
		
		//broadcast before we change our ranks, so listeners can respond to before/after
		if(OnRankIncrease != null)
			OnRankIncrease(newCat);

		//advance rank
		currentRankIndex++;
		// Applies the same clamp to the stored index so it matches the category that was just
		// broadcast.
		currentRankIndex = Mathf.Clamp(currentRankIndex, 1, 10); //don't go beyond the rank definitions
		// The setter also saves the new id to PlayerPrefs.
		currentRank = AchievementManager.Instance.getCategoryById(currentRankIndex); //update our current rank ref
		
		Debug.Log("Rank advanced: "+currentRank.name);
	}
	
	/// <summary>
	/// Any positive override is returned as it stands, so a value of 0 turns it off; otherwise the
	/// method counts completed definitions in the current rank.
	/// </summary>
	private int GetMissionsCompletedCount()
	{
		//if debug, return based on override
		if(debugCompletedCountOverride > 0) //set from inspector to override results during debugging
			return debugCompletedCountOverride;
		
		int completed = 0;
		
		foreach(AchievementDefinition def in GetRankDefinitions(currentRankIndex))
		{
			if(AchievementManager.Instance.GetAchievementState(def.name).completed)
				completed++;
		}
		
		return completed;
	}
}
