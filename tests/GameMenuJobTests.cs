/*
 * Drives the game scene through Session.Play. Play boots the example on a fresh prefs file, clicks
 * Play on the main menu and runs a script of newline-separated commands (click, wait, swipe,
 * answer, type, show). A test then reads the live singletons (player state, StatsMgr, the car's
 * position) and the screens present in the scene. It can continue the same run with host.Do. Each
 * Host is disposed at the end of its test through using.
 */
using Example;
using UnityEngine;
using Xunit;
using static Session;

// The game scene's HUD and menus (pause, game over, share, countdown, debug display, tutorial), played from the main
// menu with the player's commands.
public class GameMenuJobTests
{
	/// <summary>
	/// Pauses, then gives up from the pause menu, with a one-second wait after each click. It
	/// starts with a newline so tests can append it to their own scripts.
	/// </summary>
	const string GiveUp = "\nclick PauseButton\nwait 1\nclick GiveUp\nwait 1";

	/// <summary>
	/// FindObjectOfType returns null when no such object is live, so the Null asserts below check
	/// that a screen has closed.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	[Fact]
	public void TheTutorialPlaysAtTheFirstLevelStartOnly()
	{
		using Host host = Play("wait 1.5");
		// On fresh prefs the first screen is fully shown 1.5 s into the run, and the saved
		// tutorial setting already reads 0.
		TutorialMgr tutorial = Find<TutorialMgr>();
		Assert.Equal(1f, tutorial.tutorialScreens[0].alpha);
		Assert.Equal(0, PlayerPrefs.GetInt("setting_tutorial"));
		// A swipe moves the tutorial on from the first screen to the second.
		host.Do("swipe 90\nwait 2.5");
		Assert.Equal(0f, tutorial.tutorialScreens[0].alpha);
		Assert.Equal(1f, tutorial.tutorialScreens[1].alpha);
		// A restart plays no tutorial, and neither does a new game started after going back to the
		// main menu.
		host.Do("click PauseButton\nwait 1\nclick Restart\nwait 1.5");
		Assert.All(tutorial.tutorialScreens, s => Assert.Equal(0f, s.alpha));
		host.Do("click PauseButton\nwait 1\nclick MainMenu\nwait 2\nclick Play\nwait 3");
		Assert.All(Find<TutorialMgr>().tutorialScreens, s => Assert.Equal(0f, s.alpha));
	}

	[Fact]
	public void PauseFreezesTheRunAndResumeWaitsForTheCountdown()
	{
		using Host host = Play("wait 3\nclick PauseButton\nwait 1");
		// Taken after the pause has settled; the equal check after Resume shows the car stood
		// still through the countdown.
		float z = Car.z;
		Assert.True(Player.isPaused);
		Assert.Equal(Stats.score_Session.ToString(), Find<PauseMenuScreen>().ScoreLabel.text);
		// While the game is paused the pause button refuses clicks, and the host reports this in
		// the output it returns.
		Assert.Contains("takes no click", host.Do("click PauseButton"));
		// Resume does not unpause at once. Two seconds later the countdown has replaced the pause
		// menu and the game is still paused; two seconds after that it runs again.
		host.Do("click Resume\nwait 2");
		Assert.True(Player.isPaused);
		Assert.NotNull(Find<ResumeCountdownScreen>());
		Assert.Null(Find<PauseMenuScreen>());
		Assert.Equal(z, Car.z);
		host.Do("wait 2");
		Assert.False(Player.isPaused);
		Assert.Null(Find<ResumeCountdownScreen>());
		host.Do("wait 1\nclick PauseButton");
		// One more second of play has moved the car forward past the position taken at the first
		// pause.
		Assert.True(Car.z > z);
		Assert.True(Player.isPaused);
	}

	[Fact]
	public void ASecondPauseShowsTheNewScore()
	{
		using Host host = Play("wait 2\nclick PauseButton\nwait 1");
		string first = Find<PauseMenuScreen>().ScoreLabel.text;
		host.Do("click Resume\nwait 6\nclick PauseButton\nwait 1");
		// Six seconds of play between the pauses must change the score, or the label check below
		// could not show a refresh.
		Assert.NotEqual(first, Stats.score_Session.ToString());
		Assert.Equal(Stats.score_Session.ToString(), Find<PauseMenuScreen>().ScoreLabel.text);
	}

	[Fact]
	public void GameOverShowsTheRunBanksTheCoinsAndPostsTheScoreUnderTheNameGiven()
	{
		using Host host = Play("wait 4\nclick PauseButton\nwait 1");
		// Read at the pause, before giving up. The wallet starts at 0 on fresh prefs, so after
		// game over it must equal exactly the session coins.
		int score = Stats.score_Session, coins = Stats.coins_Session;
		host.Do("click GiveUp\nwait 1");
		GameOverScreen screen = Find<GameOverScreen>();
		Assert.True(coins > 0);
		Assert.Equal(coins, Stats.coins_Wallet);
		Assert.Equal(score.ToString(), screen.ScoreLabel.text);
		Assert.Equal(coins.ToString(), screen.CoinBalanceLabel.text);
		Assert.Null(Find<PauseMenuScreen>());
		// Game over opens a native prompt for the name. Answering Ok with a name posts the score
		// under it and saves the name.
		Assert.StartsWith("Enter your player name", NativeDialogs.Instance.Current);
		Assert.Contains("Posting to leaderboard, name: Ace, with score: " + score, host.Do("answer Ok Ace"));
		Assert.Equal("Ace", PlayerPrefs.GetString("setting_playername"));
	}

	[Fact]
	public void GameOverListsTheMissionsItsCheckCompletes()
	{
		// The second pause finishes rank 5, so the game over is the first check of rank 6's missions.
		using Host host = new Host(Saved(("missions_currentRankIndex", 5), ("Pulling Power", 1), ("Patched Up", 1), ("powerupLevel_BoostSpeed", 1)));
		// Menu, Play, pause and resume, then 11 s of play before giving up. The path reaches into
		// the game over screen's mission list.
		host.Do("wait 3\nclick Play\nwait 0.5\nclick PauseButton\nwait 1\nclick Resume\nwait 11" + GiveUp);
		Assert.Contains("missions_completeIcon", Show(host, "GameOver/MissionList/Tuned Up/Icon"));
	}

	[Fact]
	public void RestartStartsAFreshRunFromTheStart()
	{
		using Host host = Play("wait 4\nclick PauseButton\nwait 1");
		int coins = Stats.coins_Session;
		host.Do("click Restart\nwait 1");
		Assert.False(Player.isPaused);
		Assert.Equal(coins, Stats.coins_Wallet);
		// The bounds 60 and 1000 only show that position and score went back to a new run; they
		// are not exact values.
		Assert.True(Car.z < 60);
		Assert.True(Stats.score_Session < 1000);
		Assert.Null(Find<PauseMenuScreen>());
		// The restart counts as a second game.
		Assert.Equal(2, Stats.games_AllTime);
	}

	[Fact]
	public void ARestartEndsThePowerUpsOfTheRunBefore()
	{
		// At 4 s the boost, magnet, invincibility and coin boost are all on.
		using (Host host = Play("wait 4\nclick PauseButton\nwait 1\nclick Restart\nwait 0.5"))
		{
			// Half a second into the new run, a speed below the motor's minimum target plus 15
			// shows that the old boost has ended.
			float speed = Player.groundVehicleMotor.targetSpeedMin + 15;
			Assert.True(Player.groundVehicle.rigidbody.velocity.z < speed);
			host.Do("wait 2");
			// The new run's boost and magnet work: the lane-1 coins come to the car.
			Assert.True(Player.groundVehicle.rigidbody.velocity.z > speed);
			Assert.Equal(10, Stats.coins_Session);
		}
		using Host lane3 = Play("wait 4\nclick PauseButton\nwait 1\nclick Restart\nswipe 0\nwait 1.5");
		Assert.Equal(4, Player.groundVehicleHealth);
	}

	[Fact]
	public void ARestartAfterGameOverBanksNothingAgain()
	{
		using Host host = Play("wait 4" + GiveUp + "\nanswer Cancel");
		int wallet = Stats.coins_Wallet, allTime = Stats.coins_AllTime;
		Assert.True(wallet > 0);
		// A restart from the game over screen must not bank the coins again, so the wallet and the
		// all-time coin total are unchanged.
		host.Do("click GameOver/Restart\nwait 1");
		Assert.False(Player.isGameOver);
		Assert.Null(Find<GameOverScreen>());
		Assert.Equal(wallet, Stats.coins_Wallet);
		Assert.Equal(allTime, Stats.coins_AllTime);
	}

	[Fact]
	public void TheMainMenuButtonBanksTheRunAndLoadsTheMenu()
	{
		using Host host = Play("wait 4\nclick PauseButton\nwait 1");
		int coins = Stats.coins_Session;
		host.Do("click MainMenu\nwait 2");
		// Level 1 is the menu scene and level 2 the game, as the menu tests also check.
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(coins, Stats.coins_Wallet);
		Assert.Equal(coins, PlayerPrefs.GetInt("coins_Wallet"));
		// The time scale is back to 1 after leaving a paused game.
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("Play @", host.Do("show Home"));
		// The invincibility left on at 4 s is over in the next game: the lane-3 barrier hits.
		host.Do("click Play\nwait 0.1\nswipe 0\nwait 2");
		Assert.Equal(4, Player.groundVehicleHealth);
	}

	[Fact]
	public void MissionsAreCheckedInPlayAnnouncedAndTheRankUpIsSaved()
	{
		using Host host = Play("");
		// Fourteen seconds from a fresh save complete Pocket Change and advance the rank, and both
		// show up in the log.
		string log = host.Do("wait 14");
		Assert.Contains("Showing Notification: labelLarge: Complete: Pocket Change", log);
		Assert.Contains("Rank advanced: Third Officer", log);
		NotificationHUD note = Find<NotificationHUD>();
		Assert.Equal("Third Officer", note.labelLarge.text);
		// A rank-up notification shows the trophy icon and not the star.
		Assert.True(note.iconTrophy.enabled && !note.iconStar.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("First Miles"));
		Assert.Equal(2, PlayerPrefs.GetInt("missions_currentRankIndex"));
	}

	[Fact]
	public void ShareOffersTheScoreCountsCharactersAndTheSignInsRefuse()
	{
		using Host host = Play("wait 3" + GiveUp + "\nanswer Cancel\nclick ShareScore\nwait 1\ntype StatusInput Beat that");
		ShareMenuControl share = Find<ShareMenuControl>();
		string message = "I racked up " + Stats.score_Session + " points in the Pelbevik Chopper.";
		Assert.Equal(message, share.ScoreLabel.text);
		// The counter is the message length plus the nine characters of "Beat that" typed in, out
		// of 140.
		Assert.Equal(message.Length + 9 + "/140", share.CharCountLabel.text);
		host.Do("click Post");
		// Without a connection, Post opens a dialog instead of sharing; neither sign-in button
		// connects either.
		Assert.StartsWith("Check connection", NativeDialogs.Instance.Current);
		host.Do("answer OK\nclick Facebook\nclick Twitter");
		Assert.Equal("RETRY", Find<FacebookButton>().ButtonStatusLabel.text);
		Assert.Equal("Connect", Find<TwitterButton>().ButtonStatusLabel.text);
		host.Do("click Back\nwait 1");
		Assert.Null(Find<ShareMenuControl>());
		Assert.NotNull(Find<GameOverScreen>());
	}

	[Fact]
	public void TheDebugButtonPausesWithPositionsAndAgainResumes()
	{
		using Host host = Play("wait 2\nclick DebugButton\nwait 1");
		DebugInfoPanel panel = Find<DebugInfoPanel>();
		Assert.True(Player.isPaused);
		// The debug button pauses the game and slides the panel to y 0. The labels show the
		// current segment name and the car position in Vector3.ToString form.
		Assert.Equal(0f, panel.transform.localPosition.y);
		Assert.Equal(Globals.levelManager.currentLevelSegment.name, panel.segmentNameLabel.text);
		Assert.Equal(Car.ToString(), panel.suvLocalPositionLabel.text);
		// A second click resumes the game and removes the panel.
		host.Do("click DebugButton\nwait 1");
		Assert.False(Player.isPaused);
		Assert.Null(Find<DebugInfoPanel>());
	}
}
