/*
 * Checks StatsMgr's all-time records and their saving through prefs, and the fixed order of rank
 * names in Rank.AdvanceRank. Each StatsMgr test resets the engine on a temp prefs file first.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StatsTests
{
	static StatsMgr NewStatsMgr()
	{
		return new GameObject("stats").AddComponent<StatsMgr>();
	}

	[Fact]
	public void AllTimeRecordsKeepTheBestAndAddTheTotals()
	{
		EngineHost.Reset(Path.GetTempFileName());
		StatsMgr stats = NewStatsMgr();
		stats.distanceGround_Session = 120f;
		stats.distanceAir_Session = 30f;
		stats.score_Session = 500;
		stats.multiplier_Session = 4;
		stats.coins_Session = 7;
		stats.UpdateStats_AllTime();

		stats.ClearStats_Session();
		stats.distanceGround_Session = 50f;
		stats.score_Session = 300;
		stats.multiplier_Session = 2;
		stats.coins_Session = 9;
		stats.UpdateStats_AllTime();

		// Best session distance is max(120+30, 50) = 150 and the total is 200. Best score is 500
		// and the score total 800. The best multiplier is 4. The best coins are 9 and the coin
		// total 16.
		Assert.Equal(150f, stats.distanceTotal_Session_AllTime);
		Assert.Equal(200f, stats.distanceTotal_AllTime);
		Assert.Equal(500, stats.score_Session_AllTime);
		Assert.Equal(800, stats.score_AllTime);
		Assert.Equal(4, stats.multiplier_AllTime);
		Assert.Equal(9, stats.coins_Session_AllTime);
		Assert.Equal(16, stats.coins_AllTime);
	}

	[Fact]
	public void SavedStatsAreLoadedByANewStatsMgr()
	{
		string prefs = Path.GetTempFileName();
		EngineHost.Reset(prefs);
		StatsMgr stats = NewStatsMgr();
		stats.score_Session = 250;
		stats.coins_Session = 12;
		stats.coins_Wallet = 40;
		stats.UpdateStats_AllTime();

		EngineHost.Reset(prefs);
		StatsMgr reloaded = NewStatsMgr();

		// The new manager becomes Instance and loads the values saved by UpdateStats_AllTime.
		Assert.Same(reloaded, StatsMgr.Instance);
		Assert.Equal(250, reloaded.score_Session_AllTime);
		Assert.Equal(12, reloaded.coins_AllTime);
		Assert.Equal(40, reloaded.coins_Wallet);
	}

	[Fact]
	public void RanksAdvanceInTheirFixedOrderAndStopAtTheLast()
	{
		string rank = Rank.RANK_FLIGHT_TRAINNEE;
		string[] order = { Rank.RANK_THIRD_OFFICER, Rank.RANK_SECOND_OFFICER, Rank.RANK_FIRST_OFFICER,
			Rank.RANK_WINGMAN, Rank.RANK_ALPHA_PILOT, Rank.RANK_MAVERICK, Rank.RANK_PRIVATE_CLASS,
			Rank.RANK_ELITE_STATUS, Rank.RANK_PELBEVIK_CHOPPER_PILOT, Rank.RANK_PELBEVIK_CHOPPER_PILOT };
		foreach (string next in order)
		{
			rank = Rank.AdvanceRank(rank);
			Assert.Equal(next, rank);
		}
		// An unknown rank name comes back unchanged.
		Assert.Equal("flight trainee", Rank.AdvanceRank("flight trainee"));
	}
}
