/*
 * Each test starts the game with Play and a script of commands (wait so many seconds, swipe at an
 * angle, click a named button). It runs more commands through host.Do and reads the returned log
 * text for printed messages. Show gives a HUD element and its children as indented lines of name,
 * @x,y,z position, sprite and text. State is read from Player, Stats, Globals and Car's
 * coordinates, so every number asserted follows from the scene's layout and speeds, and changing
 * those moves them.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Session;

// The world's jobs in the game scene, played from the main menu with the player's commands. The car starts in
// lane 2 (coins and power-ups); lane 3 holds the hazards, lane 1 the vehicle token (see example/GameScene.cs).
public class GameJobTests
{
	/// <summary>
	/// Matches on the GroundAlignment lane and on the z of the NPC's parent, which is the segment
	/// it was laid in; First throws when nothing matches, which fails the test.
	/// </summary>
	static NPCRedux Traffic(float segmentZ, int lane)
	{
		return Object.FindObjectsOfType(typeof(NPCRedux)).Cast<NPCRedux>()
			.First(n => n.GetComponent<GroundAlignment>().assignedLane == lane && n.transform.parent.position.z == segmentZ);
	}

	[Fact]
	public void LevelStartLaysSegmentsAndCollectiblesZeroesTheHudAndTheCameraFollows()
	{
		using Host host = Play("");
		// Segments are laid 200 apart starting at -40.
		Assert.Equal(new float[] { -40, 160, 360 }, Globals.levelManager.GetComponentsInChildren<LevelSegment>().Select(s => s.transform.position.z));
		Transform coins = Globals.levelManager.currentLevelSegment.transform.FindChild("Coins");
		// Five lane-2 coins (x 2.5) at height 2, every 8 from z 20 to 52, so the first sits 60
		// into the segment that starts at -40.
		Assert.Equal(new[] { "2.5,2,20", "2.5,2,28", "2.5,2,36", "2.5,2,44", "2.5,2,52" },
			coins.GetComponentsInChildren<CollectibleRedux>().Select(c => c.transform.position.x + "," + c.transform.position.y + "," + c.transform.position.z));
		Assert.StartsWith("Score @350,280,0\n  Points @350,280,0 \"0\"\n  Coins @350,240,0 \"0\"", Show(host, "Score").Replace("\r", ""));
		host.Do("wait 1");
		Vector3 cam = Camera.main.transform.position;
		Assert.True(Car.z > 20);
		// The camera trails 6 behind and 9 above the car; precision 1 and 0 compare to one decimal
		// place and to whole units.
		Assert.Equal(Car.z - 6, cam.z, 1);
		Assert.Equal(Car.y + 9, cam.y, 0);
	}

	[Fact]
	public void TheCarDrivesOnAndSwipesChangeItsLane()
	{
		using Host host = Play("wait 1");
		// After one second the car runs at its target speed, allowing up to 5 over it.
		Assert.InRange(Player.groundVehicle.rigidbody.velocity.z, Player.groundVehicleMotor.TargetSpeed, Player.groundVehicleMotor.TargetSpeed + 5);
		// A swipe of 180 moves one lane left and 0 one lane right; lanes sit 5 apart on x, so
		// starting from lane 2 at 2.5 the car ends at -2.5 in lane 1, and 0.4 s is enough for the
		// move.
		host.Do("swipe 180\nwait 0.4");
		Assert.Equal(1, Player.currentLane);
		Assert.Equal(-2.5, Car.x, 0.2);
		host.Do("swipe 90\nwait 0.4\nswipe 0\nwait 0.4\nswipe 0\nwait 0.4\nswipe 0\nwait 0.4");
		Assert.Equal(3, Player.currentLane);
		Assert.Equal(7.5, Car.x, 0.2);
	}

	[Fact]
	public void DistanceScoresAndTheMultiplierScalesEveryPoint()
	{
		using Host host = Play("wait 3");
		// Ground distance follows the car's z, lagging at most 8 behind it.
		Assert.InRange(Stats.distanceGround_Session, Car.z - 8, Car.z);
		Assert.Contains("Factor @350,180,0 \"2x\"", Show(host, "Multiplier"));
		int score = Stats.score_Session, coins = Stats.coins_Session;
		host.Do("wait 1.5");
		int gained = Stats.score_Session - score;
		Assert.True(Stats.coins_Session > coins);
		// Under the 2x factor every award is doubled, so the gain is even, and it must exceed 200
		// per coin taken, e.g. more than 1000 when five coins came in.
		Assert.Equal(0, gained % 2);
		Assert.True(gained > (Stats.coins_Session - coins) * 200);
		Assert.Contains("Bar1 @170,140,0 sprite=hud_multBar a=1 fill=0.0", Show(host, "Multiplier"));
	}

	[Fact]
	public void CoinsAndEachPowerUpWorkAndShowTheirIndicator()
	{
		using Host host = Play("wait 1.5");
		// The five lane-2 coins at z 20 to 52 are taken within 1.5 s, and the speed power-up puts
		// the car more than 15 over its minimum target speed.
		Assert.Equal(5, Stats.coins_Session);
		Assert.Contains("sprite=power_speedSmall", Show(host, "PowerUp"));
		Assert.True(Player.groundVehicle.rigidbody.velocity.z > Player.groundVehicleMotor.targetSpeedMin + 15);
		string log = host.Do("wait 1.5");
		// The lane-1 coins come only to the magnet.
		Assert.Equal(10, Stats.coins_Session);
		Assert.Equal(85, Camera.main.fieldOfView);
		Assert.Equal(new[] { 1, 1, 1, 1, 2 }, new[] { Stats.boostSpeedCount_Session, Stats.boostSpeedMegaCount_Session, Stats.magnetCount_Session,
			Stats.invincibilityCount_Session, Stats.healthTokenCount_Session });
		Assert.Contains("Factor @350,180,0 \"2x\"", Show(host, "Multiplier"));
		Assert.Contains("sprite=power_coin", Show(host, "PowerUp"));
		Assert.Contains("Flurry: PowerupCollected {powerup=CoinBoost}", log);
		// Invincible, the car takes the hazard lane unharmed; once that is over a hit costs health, which the next
		// health token gives back.
		host.Do("swipe 0\nwait 3");
		Assert.Equal(5, Player.groundVehicleHealth);
		// Waits up to 40 quarter-second steps, 10 s of game time, for the first hit; the loop ends
		// as soon as health drops.
		for (int i = 0; i < 40 && Player.groundVehicleHealth == 5; i++)
			host.Do("wait 0.25");
		Assert.Equal(4, Player.groundVehicleHealth);
		// One lane left brings the car from the hazard lane back to lane 2, where the health token
		// restores the lost point.
		host.Do("swipe 180");
		for (int i = 0; i < 40 && Player.groundVehicleHealth == 4; i++)
			host.Do("wait 0.25");
		Assert.Equal(5, Player.groundVehicleHealth);
	}

	[Fact]
	public void HitsCostHealthAndBonusesUntilTheGameIsOver()
	{
		using Host host = Play("swipe 0\nwait 0.7");
		// From lane 3 at the start, a +1000 bonus shows within 0.7 s, a cone then gives +20, and
		// the barrier costs a health point.
		Assert.Contains("\"+1000\"", Show(host, "BonusPoints"));
		host.Do("wait 0.5");
		Assert.Equal(1, Stats.cones_Session);
		Assert.Contains("\"+20\"", Show(host, "BonusPoints"));
		string log = host.Do("wait 0.4");
		Assert.Contains("Car has hit an obstacle: Barrier", log);
		Assert.Equal(4, Player.groundVehicleHealth);
		Assert.True(Player.groundVehicleMotor.isFlickering);
		// Health icons sit 30 apart on x, from Health4 at -230 down to Health0 at -350, and the
		// icon of a lost point shows a=0.
		Assert.Contains("Health4 @-230,280,0 sprite=hud_health a=0", Show(host, "Health"));
		// Thirty more seconds in lane 3 bring a ramp, traffic and enough hits to end the game with
		// health 0.
		log = host.Do("wait 30");
		Assert.Contains("Car has hit a ramp: Ramp", log);
		Assert.Contains("hit npc traffic: Traffic", log);
		Assert.Contains("Game Over Man... Game Over!", log);
		Assert.True(Player.isGameOver);
		Assert.Equal(0, Player.groundVehicleHealth);
		Assert.Contains("Health0 @-350,280,0 sprite=hud_health a=0", Show(host, "Health"));
	}

	[Fact]
	public void TheChopperTakesOverFliesItsLanesAndLandsWhenTimeIsUp()
	{
		// A second tap during the take-off starts no second timer.
		using Host host = Play("click ChopperButton\nwait 1\nclick ChopperButton\nwait 1.95");
		// Half-way through the take-off the chopper comes down to the car's second stage.
		Assert.InRange(Player.airVehicle.transform.position.y - Player.groundVehicleMotor.chopperTransitionStage2.position.y, 0, 1);
		// At 6 s the take-off is over: the chopper is current and the car's mesh is hidden.
		host.Do("wait 2.05");
		Assert.Same(Player.airVehicle, Player.currentVehicle);
		Assert.False(Player.groundVehicle.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.Contains("ChopperIcon @-350,230,0 sprite=hud_chopper a=1", Show(host, "Vehicle"));
		host.Do("swipe 180\nwait 1");
		Assert.Matches("Time @-300,170,0 \":2[6-9]\"", Show(host, "ChopperTime"));
		// One swipe left puts the chopper 6 left of its middle lane, in local x.
		Assert.Equal(-6, Player.airVehicle.transform.localPosition.x, 0.2);
		// The token in the left sky lane puts time back.
		float time = Player.remainingChopperTime;
		// Waits up to 50 tenths of a second, 5 s, for the timer to go up.
		for (int i = 0; i < 50 && Player.remainingChopperTime <= time; i++)
			host.Do("wait 0.1");
		Assert.True(Player.remainingChopperTime > time);
		host.Do("swipe 0\nwait 1");
		// Waits up to 40 s for the chopper time to run out; the loop ends as soon as the car is
		// current again.
		for (int i = 0; i < 40 && Player.currentVehicle == Player.airVehicle; i++)
			host.Do("wait 1");
		Assert.Same(Player.groundVehicle, Player.currentVehicle);
		// The car lands back on the road at height 0.
		Assert.Equal(0, Car.y, 0.1);
		// Each stretch counts once, on the ground or in the air.
		Assert.InRange(Stats.distanceGround_Session + Stats.distanceAir_Session, Car.z - 10, Car.z + 10);
		Assert.Contains("CarIcon @-350,230,0 sprite=hud_car a=1", Show(host, "Vehicle"));
		// The token on the road in lane 1.
		host.Do("swipe 180");
		// Waits up to 8 s in 0.2 s steps for the car to reach the token.
		for (int i = 0; i < 40 && Player.currentVehicle == Player.groundVehicle; i++)
			host.Do("wait 0.2");
		Assert.Same(Player.airVehicle, Player.currentVehicle);
		Assert.Equal(1, Stats.vehicleToken_Session);
	}

	[Fact]
	public void TrafficDrivesSwervesStopsAndDespawnsBehindTheCamera()
	{
		using Host host = Play("wait 0.5");
		// At 0.5 s, in the segment at -40, the lane-3 traffic has driven past z -20, the lane-0
		// traffic has moved to x above -5, and the lane-1 traffic stands at z 100.
		NPCRedux ahead = Traffic(-40, 3), swerving = Traffic(-40, 0), boxedIn = Traffic(-40, 1);
		Assert.True(ahead.transform.position.z > -20);
		Assert.True(swerving.transform.position.x > -5);
		Assert.Equal(100, boxedIn.transform.position.z);
		// At 2.8 s the car is between 110 and 160, so the camera 6 behind it is at 104 or more,
		// and the stopped car at 100 is behind it and switched off.
		host.Do("wait 2.3");
		Assert.True(Car.z > 110 && Car.z < 160);
		Assert.Equal(100, boxedIn.transform.position.z);
		Assert.False(boxedIn.renderer.enabled);
		Assert.False(boxedIn.collider.enabled);
	}

	[Fact]
	public void SegmentsThePlayerPassedAreLaidAgainAhead()
	{
		using Host host = Play("wait 4");
		// After 4 s the segment at -40 lies behind the player and is laid again 200 beyond the
		// last one, at 560.
		Assert.Equal(new float[] { 160, 360, 560 }, Globals.levelManager.GetComponentsInChildren<LevelSegment>().Select(s => s.transform.position.z).OrderBy(z => z));
		LevelSegment moved = Globals.levelManager.GetComponentsInChildren<LevelSegment>().First(s => s.transform.position.z == 560);
		CollectibleRedux coin = moved.transform.FindChild("Coins").GetComponentInChildren<CollectibleRedux>();
		// Its coins move with it: the first coin, 60 into the segment, is now at 560 + 60 = 620,
		// and its collider is enabled so it can be taken again.
		Assert.Equal(620, coin.transform.position.z);
		Assert.True(coin.collider.enabled);
	}

	[Fact]
	public void TrafficDrivesInASegmentFirstLaidAfterTheLevelStart()
	{
		using Host host = Play("");
		// Set before any waiting, so it applies to segments laid later; the one laid at 560 covers
		// z 600 and is the busy kind.
		Player.debugDifficultyLevel = 1;
		host.Do("wait 4");
		Assert.Equal("SegmentBusy", Globals.levelManager.SegmentAt(600).name);
		float z = Traffic(560, 3).transform.position.z;
		host.Do("wait 1");
		Assert.True(Traffic(560, 3).transform.position.z > z + 10);
	}

	[Fact]
	public void AirTimeOffARampEarnsBonusPoints()
	{
		using Host host = Play("swipe 0\nwait 2.6");
		// In lane 3 the ramp lifts the car above 1 by 2.6 s for a +100 bonus, and the time counted
		// in the air passes 0.5 s.
		Assert.True(Car.y > 1);
		Assert.Contains("\"+100\"", Show(host, "BonusPoints"));
		host.Do("wait 1.5");
		Assert.True(Stats.hangTime_Session > 0.5f);
	}
}
