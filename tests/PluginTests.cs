using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Achievement;
using UnityEngine;
using WebServices;
using Xunit;

public class PluginTests
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// runs frames until the condition holds (the web stand-in answers on another thread)
	static void RunUntil(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 5000)
		{
			EngineHost.Frame();
			System.Threading.Thread.Sleep(5);
		}
		Assert.True(done());
	}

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
		missions.ValidateCurrentRankMissionsAgainstStats();

		Assert.Equal(rank1.Count, stats.missionsCompleted);
		Assert.All(rank1, def => Assert.Equal(1, PlayerPrefs.GetInt(def.name)));
		missions.CheckForRankIncrease();
		Assert.Equal(2, missions.currentRank.id);
		Assert.Equal(2, PlayerPrefs.GetInt("missions_currentRankIndex"));
	}

	[Fact]
	public void ACoinPackPurchaseEndsInTheFailureDialog()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GameObject go = new GameObject("persistent");
		go.AddComponent<Globals>();
		StatsMgr stats = go.AddComponent<StatsMgr>();
		PurchaseMgr purchases = go.AddComponent<PurchaseMgr>();
		EngineHost.Frame();

		purchases.PurchaseProduct3000();

		Assert.StartsWith("Error: Purchase failed", NativeDialogs.Instance.Current);
		Assert.Equal(0, stats.coins_Wallet);
	}

	[Fact]
	public void ACouponAwardsCoinsReachesTheServerAndOnlyThreeADay()
	{
		EngineHost.Reset(Path.GetTempFileName());
		ApiServer server = new ApiServer();
		server.Start();
		try
		{
			GameObject go = new GameObject("store");
			StatsMgr stats = go.AddComponent<StatsMgr>();
			GameObject button = Child(go, "redeem");
			RedeemCouponAction redeem = button.AddComponent<RedeemCouponAction>();
			redeem.CouponInput = Child(go, "coupon").AddComponent<UIInput>();
			redeem.STATUS_URL = server.PromoUrl;
			EngineHost.Frame();

			redeem.CouponInput.text = "ABCDE1234";
			button.SendMessage("OnClick");
			Assert.Equal(2000, stats.coins_Wallet);
			RunUntil(() => server.ReceivedCodes.Contains("ABCDE1234"));

			foreach (string code in new[] { "BCDEF2345", "CDEFG3456", "DEFGH4567" })
			{
				redeem.CouponInput.text = code;
				button.SendMessage("OnClick");
			}
			Assert.Equal(6000, stats.coins_Wallet);
			Assert.StartsWith("Code Limit Reached", NativeDialogs.Instance.Current);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void TheToyPanelShowsTheStatusTheServerAnswers()
	{
		EngineHost.Reset(Path.GetTempFileName());
		ApiServer server = new ApiServer();
		server.ToyStatus = true;
		server.Start();
		try
		{
			GameObject go = new GameObject("toy");
			BuyToyPanelControl toy = go.AddComponent<BuyToyPanelControl>();
			toy.ToyDesc = Child(go, "desc").AddComponent<UILabel>();
			toy.BuyButton = Child(go, "buy").AddComponent<UIButton>();
			toy.STATUS_URL = server.ToyStatusUrl;

			RunUntil(() => !string.IsNullOrEmpty(toy.ToyDesc.text));

			Assert.StartsWith("This year's", toy.ToyDesc.text);
			Assert.True(toy.BuyButton);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void TheLeaderboardListsPostedScoresHighestFirst()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GameObject persistent = new GameObject("persistent");
		iXHighScoreBinding highScores = persistent.AddComponent<iXHighScoreBinding>();
		string low = "low" + Guid.NewGuid().ToString("N"), high = "high" + Guid.NewGuid().ToString("N");
		highScores.StartCoroutine(highScores.postPlayerScore(low, "40", "1"));
		highScores.StartCoroutine(highScores.postPlayerScore(high, "900000000", "1"));

		GameObject entry = new GameObject("entry");
		LeaderboardEntry entryPart = entry.AddComponent<LeaderboardEntry>();
		entryPart.labelPlayerName = Child(entry, "name").AddComponent<UILabel>();
		entryPart.labelScore = Child(entry, "score").AddComponent<UILabel>();
		MenuManager_R menus = new GameObject("menus").AddComponent<MenuManager_R>();
		GameObject panel = Child(menus.gameObject, "Leaderboard");
		panel.AddComponent<UIPanel>();
		LeaderboardScreen screen = panel.AddComponent<LeaderboardScreen>();
		screen.prefabLeaderboardEntry = entry;
		screen.leaderboardTable = Child(panel, "table").AddComponent<UITable>();
		EngineHost.Frame();

		menus.SwapPanels(panel.GetComponent<UIPanel>(), null);
		EngineHost.Frame();
		EngineHost.Frame();

		List<string> rows = screen.leaderboardTable.GetComponentsInChildren<LeaderboardEntry>()
			.OrderBy(e => e.name).Select(e => e.labelPlayerName.text).ToList();
		int lowRow = rows.FindIndex(r => r.EndsWith(". " + low)), highRow = rows.FindIndex(r => r.EndsWith(". " + high));
		Assert.Equal("1. " + high, rows[highRow]);
		Assert.True(highRow >= 0 && lowRow > highRow);
	}
}
