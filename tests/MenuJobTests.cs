/*
 * Exercises the main menu through the example's scenes. Each test boots a Host on a temp prefs
 * file, clicks through panels and store tabs, and answers native dialogs. It then reads
 * PlayerPrefs, the managers or the text that `show` prints. Some tests open a second Host on the
 * same file to check that progress was saved. host.Web is the host's web service: its coupon codes
 * and toy status are read or set here.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;
using static Session;

// The main menu's jobs, played through the example's scenes with the player's commands.
public class MenuJobTests
{
	/// <summary>
	/// Starts with a newline so it can be appended to a script; the OK answers the dialog that
	/// follows a redemption.
	/// </summary>
	static string Coupon(string code)
	{
		return "\ntype CouponInput " + code + "\nclick Redeem\nwait 0.1\nanswer OK";
	}

	/// <summary>
	/// Waits out the boot and opens the store on the given tab. The caller disposes the Host.
	/// </summary>
	static Host Store(string prefs, string tab)
	{
		Host host = new Host(prefs);
		host.Do("wait 3\nclick Store\nwait 1\nclick " + tab);
		return host;
	}

	[Fact]
	public void BootReachesTheMenuWithSavedProgress()
	{
		string prefs = Path.GetTempFileName();
		using (Host first = new Host(prefs))
		{
			first.Do("wait 3");
			Assert.Equal(1, Application.loadedLevel);
			Assert.Equal("Globals", Globals.Instance.name);
			// On the first boot, each of the three settings is saved as 1.
			Assert.Equal(3, PlayerPrefs.GetInt("setting_music") + PlayerPrefs.GetInt("setting_sound") + PlayerPrefs.GetInt("setting_tutorial"));
			AtlasManager atlases = (AtlasManager)Object.FindObjectOfType(typeof(AtlasManager));
			Assert.Equal("MenuAtlas_SD", atlases.AtlasReferences[0].replacement.name);
			Assert.StartsWith("Home @0,0,0", Show(first, "Home"));
			Assert.Contains("playing=menu_theme", Show(first, "MenuMusic"));
			first.Do("click Store\nwait 1\nclick CouponTab" + Coupon("BOOTCODE1") + "\nclick AdvanceRank");
		}
		using Host host = new Host(prefs);
		host.Do("wait 3");
		// The second Host on the same file loads the coupon's 2000 coins and the rank that
		// AdvanceRank reached.
		Assert.Equal(2000, StatsMgr.Instance.coins_Wallet);
		Assert.Equal(2, MissionMgr.Instance.currentRank.id);
	}

	[Fact]
	public void NavigationSwapsPanelsGoesBackAndSwitchesStoreTabs()
	{
		using Host host = new Host(Path.GetTempFileName());
		host.Do("wait 3\nclick Stats\nwait 1");
		// The Home panel prints nothing once the stats panel has replaced it.
		Assert.Equal("", Show(host, "Home"));
		Assert.StartsWith("StatsMenu @0,0,0", Show(host, "StatsMenu"));
		host.Do("click Back\nwait 1\nclick Store\nwait 1\nclick CoinPacksTab");
		Assert.Equal("", Show(host, "StatsMenu"));
		Assert.StartsWith("CoinPacks @0,0,0", Show(host, "CoinPacks"));
		// Tabs that are not shown are parked at x -2048.
		Assert.StartsWith("Upgrades @-2048", Show(host, "Upgrades"));
		// The coin balance is hidden on the coin packs tab and shown again on the coupon tab.
		Assert.Contains("hidden", Show(host, "Wallet"));
		host.Do("click CouponTab");
		Assert.StartsWith("Coupon @0,0,0", Show(host, "Coupon"));
		Assert.DoesNotContain("hidden", Show(host, "Wallet"));
	}

	[Fact]
	public void OptionsToggleSaveAndStopThePlayers()
	{
		string prefs = Path.GetTempFileName();
		using (Host first = new Host(prefs))
		{
			first.Do("wait 3\nclick Options\nwait 1\nclick Music\nclick Sound\nclick Tutorial");
			// All three toggles are off, so the saved values add up to 0.
			Assert.Equal(0, PlayerPrefs.GetInt("setting_music") + PlayerPrefs.GetInt("setting_sound") + PlayerPrefs.GetInt("setting_tutorial"));
			Assert.DoesNotContain("playing", Show(first, "MenuMusic") + Show(first, "MenuChopper"));
			first.Do("click Music");
			Assert.Contains("playing=menu_theme", Show(first, "MenuMusic"));
		}
		using Host host = new Host(prefs);
		host.Do("wait 3\nclick Options\nwait 1");
		Assert.Contains("[x]", Show(host, "Music"));
		Assert.Contains("[ ]", Show(host, "Sound"));
		// Sound was saved off, so the chopper sound is still silent after a reboot.
		Assert.DoesNotContain("playing", Show(host, "MenuChopper"));
	}

	[Fact]
	public void MissionsScreenShowsRanksRowsStarsAndBadge()
	{
		using Host host = Store(Path.GetTempFileName(), "CouponTab");
		// Two coupons pay for the speed boost level clicked below.
		host.Do(Coupon("MISSION01") + Coupon("MISSION02") + "\nclick UpgradesTab");
		// Five AdvanceRank clicks take the rank index to 6.
		host.Do("click AdvanceRank\nclick AdvanceRank\nclick AdvanceRank\nclick AdvanceRank\nclick AdvanceRank\nclick SpeedBoost");
		host.Do("click Back\nwait 1\nclick Missions\nwait 1");
		Assert.Equal(6, PlayerPrefs.GetInt("missions_currentRankIndex"));
		Assert.Contains("missions_completeIcon", Show(host, "Tuned Up/Icon"));
		Assert.Contains("missions_incompleteIcon", Show(host, "Road Warrior/Icon"));
		// Split returns one more piece than there are matches, so 6 pieces mean 5 full stars, and
		// 11 pieces below mean 10.
		Assert.Equal(6, Show(host, "StarMeter").Split("starFull").Length);
		Assert.Contains("007_Pilot_Status", Show(host, "RankBadge"));
		// One step right and then seven left, a net six steps left.
		host.Do("click ArrowRight" + string.Concat(Enumerable.Repeat("\nclick ArrowLeft", 7)) + "\nwait 0.2");
		Assert.Contains("\"Endless Road\"", Show(host, "MissionList"));
		Assert.Contains("011_Pilot_Status", Show(host, "RankBadge"));
		Assert.Equal(11, Show(host, "StarMeter").Split("starFull").Length);
	}

	[Fact]
	public void StatsScreenShowsTheSavedRecords()
	{
		string prefs = Path.GetTempFileName();
		using (new Host(prefs))
		{
			// Written through the first Host's prefs and saved, so the second Host boots with
			// these records.
			PlayerPrefs.SetFloat("distanceTotal_Session_AllTime", 1234.6f);
			PlayerPrefs.SetInt("multiplier_AllTime", 8);
			PlayerPrefs.SetInt("games_AllTime", 7);
			PlayerPrefs.Save();
		}
		using Host host = new Host(prefs);
		host.Do("wait 3\nclick Stats\nwait 1");
		// The longest run of 1234.6 is shown rounded to 1235 with an M.
		Assert.Contains("\"1235M\"", Show(host, "LongestRun"));
		Assert.Contains("\"14x\"", Show(host, "Multiplier"));
		Assert.Contains("\"7\"", Show(host, "TotalGames"));
	}

	[Fact]
	public void LeaderboardListsPostedScoresHighestFirst()
	{
		using Host host = new Host(Path.GetTempFileName());
		iXHighScoreBinding scores = (iXHighScoreBinding)Object.FindObjectOfType(typeof(iXHighScoreBinding));
		// Each post is stepped once with MoveNext instead of being run as a coroutine.
		scores.postPlayerScore("MenuTestAnn", "9000001", "1").MoveNext();
		scores.postPlayerScore("MenuTestBob", "9000002", "1").MoveNext();
		host.Do("wait 3\nclick Leaderboard\nwait 1");
		string table = Show(host, "Table");
		Assert.Contains("\"Scored: 9000002\"", table);
		// Bob's place is read from the table; Ann, with the lower score, must be on the next
		// place.
		int bob = int.Parse(Regex.Match(table, "(\\d+)\\. MenuTestBob").Groups[1].Value);
		Assert.Contains("\"" + (bob + 1) + ". MenuTestAnn\"", table);
	}

	[Fact]
	public void UpgradesBuyLevelsUntilTheCoinsRunOut()
	{
		using Host host = Store(Path.GetTempFileName(), "CouponTab");
		// Three coupons give 6000 coins. The clicks buy two levels in total, leave the wallet at
		// 0, and the last click meets Insufficient Funds.
		host.Do(Coupon("UPGRADE01") + Coupon("UPGRADE02") + Coupon("UPGRADE03") + "\nclick UpgradesTab\nclick SpeedBoost\nclick Magnet\nclick Invincibility");
		Assert.StartsWith("Insufficient Funds", NativeDialogs.Instance.Current);
		Assert.Equal(0, PlayerPrefs.GetInt("coins_Wallet"));
		Assert.Equal(2, PlayerPrefs.GetInt("powerupLevel_BoostSpeed") + PlayerPrefs.GetInt("powerupLevel_MagnetCoin") + PlayerPrefs.GetInt("powerupLevel_Invincibility"));
		Assert.Contains("\"10000\"", Show(host, "Magnet/Price"));
		Assert.Contains("a=1", Show(host, "Magnet/Level1"));
	}

	[Fact]
	public void AFullUpgradeChargesNothing()
	{
		using Host host = Store(Saved(("powerupLevel_BoostSpeed", 3), ("coins_Wallet", 5000)), "UpgradesTab");
		host.Do("click SpeedBoost");
		Assert.Equal(5000, PlayerPrefs.GetInt("coins_Wallet"));
	}

	[Fact]
	public void CoinPacksFailUnpaid()
	{
		using Host host = Store(Path.GetTempFileName(), "CoinPacksTab");
		// Neither pack can be bought without a real purchase, so the wallet stays at 0.
		host.Do("click Coins3000\nanswer OK\nclick Coins30000");
		Assert.StartsWith("Error: Purchase failed", NativeDialogs.Instance.Current);
		Assert.Equal(0, StatsMgr.Instance.coins_Wallet);
	}

	[Fact]
	public void CouponsPayThreeADayAndReachThePromoService()
	{
		using Host host = Store(Path.GetTempFileName(), "CouponTab");
		// A short code is refused as invalid. Three valid codes of different lengths pay 2000
		// each, the fourth hits the limit, and only the three that paid reached the web service.
		host.Do("type CouponInput SHORT\nclick Redeem");
		Assert.StartsWith("Invalid Code", NativeDialogs.Instance.Current);
		host.Do("answer OK" + Coupon("COUPON001") + Coupon("COUPON00002") + Coupon("COUPON0000003") + "\ntype CouponInput COUPON004\nclick Redeem");
		Assert.StartsWith("Code Limit Reached", NativeDialogs.Instance.Current);
		Assert.Contains("\"6000\"", Show(host, "Wallet"));
		Assert.Equal(new[] { "COUPON001", "COUPON00002", "COUPON0000003" }, host.Web.ReceivedCodes);
	}

	[Fact]
	public void LikeButtonPaysOnceAndOpensItsLink()
	{
		using Host host = Store(Path.GetTempFileName(), "FreeCoinsTab");
		string output = host.Do("click LikeUs\nclick LikeUs");
		// A split into 3 pieces means two OpenURL lines: every click opens the link, but only the
		// first pays 1000.
		Assert.Equal(3, output.Split("OpenURL: https://social.example/pelbevik").Length);
		Assert.Equal(1000, PlayerPrefs.GetInt("coins_Wallet"));
	}

	[Fact]
	public void VehicleSelectionWrapsAndSavesTheChoice()
	{
		using Host host = new Host(Path.GetTempFileName());
		host.Do("wait 3\nclick Vehicles\nwait 1\nclick Next\nclick Next\nclick Next\nclick Prev");
		Assert.StartsWith("Vehicle2001 @0,0,-10", Show(host, "Vehicle2001"));
		Assert.StartsWith("Vehicle2012 @0,0,10000", Show(host, "Vehicle2012"));
		// Drive saves the index reached after three Next clicks and one Prev.
		host.Do("click Drive");
		Assert.Equal(2, PlayerPrefs.GetInt("selectedVehicle"));
	}

	[Fact]
	public void ToyPanelFollowsTheStatusService()
	{
		foreach (bool onSale in new[] { true, false })
		{
			using Host host = new Host(Path.GetTempFileName());
			// Set before the menu boots, so the toy panel reads this status.
			host.Web.ToyStatus = onSale;
			host.Do("wait 3\nclick Toy\nwait 1");
			string toy = Show(host, "ToyMenu");
			Assert.Equal(onSale, toy.Contains("BuyToy"));
			Assert.Contains(onSale ? "sleek" : "no longer available", toy);
		}
	}

	[Fact]
	public void PlayStopsTheMusicAndLoadsTheGame()
	{
		using Host host = new Host(Path.GetTempFileName());
		// Play stops the menu music at once; the game scene has loaded a second later.
		host.Do("wait 3\nclick Play");
		Assert.DoesNotContain("playing", Show(host, "MenuMusic"));
		host.Do("wait 1");
		Assert.Equal(2, Application.loadedLevel);
	}
}
