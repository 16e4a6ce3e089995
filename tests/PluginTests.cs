/*
 * Puts StatsMgr and MissionMgr on one object with fresh prefs. Rank 1 is checked first, then every
 * session stat is set far beyond the targets and validated twice. Each mission of rank 1 must
 * count once and be saved as 1. The next rank check moves to rank 2 and saves the index.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PluginTests
{
	[Fact]
	public void MissionsCompleteOnceAreSavedAndPromoteTheRank()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GameObject go = new GameObject("persistent");
		StatsMgr stats = go.AddComponent<StatsMgr>();
		MissionMgr missions = go.AddComponent<MissionMgr>();
		List<AchievementDefinition> rank1 = missions.GetRankDefinitions(1);
		missions.CheckForRankIncrease();
		Assert.Equal(1, missions.currentRank.id);

		stats.distanceGround_Session = stats.distanceAir_Session = stats.hangTime_Session = 100000f;
		stats.score_Session = stats.coins_Session = 100000;
		missions.ValidateCurrentRankMissionsAgainstStats();
		// The second validation must not count any mission again.
		missions.ValidateCurrentRankMissionsAgainstStats();

		Assert.Equal(rank1.Count, stats.missionsCompleted);
		Assert.All(rank1, def => Assert.Equal(1, PlayerPrefs.GetInt(def.name)));
		missions.CheckForRankIncrease();
		Assert.Equal(2, missions.currentRank.id);
		Assert.Equal(2, PlayerPrefs.GetInt("missions_currentRankIndex"));
	}
}
