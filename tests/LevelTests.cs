/*
 * Tests level building, options and the sky grid without a scene. EngineHost.Reset starts each
 * test on its own prefs file. Objects are built by hand, and the managers are driven by
 * EngineHost.Run or SendMessage. LevelManager gets inactive segment templates and lays copies end
 * to end. When the camera's trigger leaves a segment, that segment moves to the front.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Counts the ISpawnable calls, so a test can see how often the level spawns and despawns a
	/// segment's children.
	/// </summary>
	public class Part : MonoBehaviour, ISpawnable
	{
		public int spawned;
		public int despawned;
		public void OnSpawned() { spawned++; }
		public void OnDespawned() { despawned++; }
	}

	// An inactive template as the scene gives the LevelManager: a part and the level_component trigger.
	static LevelSegment Template(string name, float length)
	{
		GameObject go = new GameObject(name);
		LevelSegment segment = go.AddComponent<LevelSegment>();
		segment.length = length;
		GameObject part = new GameObject("part");
		part.transform.parent = go.transform;
		part.AddComponent<Part>();
		GameObject trigger = new GameObject("trigger");
		trigger.tag = "level_component";
		trigger.transform.parent = go.transform;
		// The trigger is centred at half the length, so the box spans the whole segment from its
		// start.
		trigger.transform.localPosition = new Vector3(0, 0, length / 2);
		BoxCollider box = trigger.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(20, 40, length);
		// The template stays inactive, so SegmentStarts counts only the copies the manager makes.
		go.active = false;
		return segment;
	}

	static LevelManager Level(params LevelSegment[] templates)
	{
		LevelManager level = new GameObject("level").AddComponent<LevelManager>();
		level.segmentPrefabs = templates;
		// A tenth of a second of running lets the manager's start-up lay out the first segments.
		EngineHost.Run(0.1f);
		return level;
	}

	static List<float> SegmentStarts(LevelManager level)
	{
		List<float> starts = new List<float>();
		// Only active children are counted. The result is sorted, so the order of the children
		// does not matter.
		foreach (Transform t in level.transform)
			if (t.gameObject.active)
				starts.Add(t.position.z);
		starts.Sort();
		return starts;
	}

	static void CameraPassed(LevelManager level, LevelSegment segment)
	{
		// Sends the same message physics would send when the camera's collider leaves the
		// segment's trigger.
		level.SendMessage("OnTriggerExit", segment.transform.FindChild("trigger").collider);
	}

	[Fact]
	public void AnOptionChangeIsSavedAndAnnounced()
	{
		// The same file is reused after the second Reset, so the new OptionManager reads what the
		// first one saved.
		string prefs = Path.GetTempFileName();
		EngineHost.Reset(prefs);
		OptionManager options = new GameObject("options").AddComponent<OptionManager>();
		List<string> heard = new List<string>();
		OptionManager.OptionChangedEvent listener = (key, value) => heard.Add(key + "=" + value);
		OptionManager.OnOptionChanged += listener;
		try
		{
			options.SetOptionValue("setting_sound", false);
		}
		finally
		{
			OptionManager.OnOptionChanged -= listener;
		}

		Assert.Equal(new[] { "setting_sound=False" }, heard);
		EngineHost.Reset(prefs);
		OptionManager reloaded = new GameObject("options").AddComponent<OptionManager>();
		Assert.False(reloaded.IsOptionEnabled("setting_sound"));
		// Music was never set, so it reads as enabled.
		Assert.True(reloaded.IsOptionEnabled("setting_music"));
		Assert.Equal(0, PlayerPrefs.GetInt("setting_sound"));
	}

	[Fact]
	public void SegmentsAreRecycledAheadAndPutBackOnRestart()
	{
		EngineHost.Reset(Path.GetTempFileName());
		List<string> events = new List<string>();
		LevelManager.LevelReadyEvent pre = () => events.Add("pre");
		LevelManager.LevelReadyEvent ready = () => events.Add("ready");
		LevelManager.LevelRestartEvent restart = () => events.Add("restart");
		LevelManager.OnPreLevelReady += pre;
		LevelManager.OnLevelReady += ready;
		LevelManager.OnLevelRestart += restart;
		try
		{
			LevelManager level = Level(Template("flat", 100));
			Assert.Equal(new[] { "pre", "ready" }, events);
			// Three copies of the 100-long template start at 0, 100 and 200.
			Assert.Equal(new List<float> { 0, 100, 200 }, SegmentStarts(level));

			LevelSegment first = level.SegmentAt(50);
			Part part = first.GetComponentInChildren<Part>();
			CameraPassed(level, first);
			// Passing the first segment moves it to the end, at 200 + 100 = 300. Its part was
			// despawned once and spawned twice: at layout and after the move.
			Assert.Equal(300f, first.transform.position.z);
			Assert.Equal(1, part.despawned);
			Assert.Equal(2, part.spawned);
			Assert.Equal(new List<float> { 100, 200, 300 }, SegmentStarts(level));

			level.SendMessage("RestartLevel");
			// A restart raises the restart event and then lays the level out again, with the same
			// pre and ready events as the first build.
			Assert.Equal(new[] { "pre", "ready", "restart", "pre", "ready" }, events);
			Assert.Equal(new List<float> { 0, 100, 200 }, SegmentStarts(level));
			Assert.Equal(0f, level.currentLevelSegment.transform.position.z);
		}
		finally
		{
			LevelManager.OnPreLevelReady -= pre;
			LevelManager.OnLevelReady -= ready;
			LevelManager.OnLevelRestart -= restart;
		}
	}

	[Fact]
	public void GridCellsKnowTheirNeighbours()
	{
		EngineHost.Reset(Path.GetTempFileName());
		GridGenerator grid = new GameObject("sky").AddComponent<GridGenerator>();
		grid.rows = 3;
		grid.columns = 3;

		CubePosition middle = grid.cubePositionAtRowAndColumn(1, 1);
		Assert.Equal(1, middle.row);
		Assert.Equal(1, middle.column);
		// North is the next row up, west the previous column, and southEast one row down and one
		// column right.
		Assert.Same(grid.cubePositionAtRowAndColumn(2, 1), middle.north);
		Assert.Same(grid.cubePositionAtRowAndColumn(1, 0), middle.west);
		Assert.Same(grid.cubePositionAtRowAndColumn(0, 2), middle.southEast);
		Assert.True(middle.east.transform.position.x > middle.transform.position.x);
		CubePosition corner = grid.cubePositionAtRowAndColumn(0, 0);
		// The corner at row 0, column 0 has no south or west neighbour.
		Assert.Null(corner.south);
		Assert.Null(corner.west);
		Assert.Same(middle, corner.northEast);
	}

	[Fact]
	public void TheNextSegmentFollowsTheDifficultyLevel()
	{
		EngineHost.Reset(Path.GetTempFileName());
		StatsMgr stats = new GameObject("stats").AddComponent<StatsMgr>();
		GameObject player = new GameObject("player");
		// The player stays inactive; it is only there so Globals has a player state.
		player.active = false;
		Globals.playerStateRedux = player.AddComponent<PlayerStateRedux>();
		LevelManager level = Level(Template("easy", 100), Template("harder", 100));
		// Before any distance, the third segment (200–300) comes from the easy template.
		Assert.Equal("easy", level.SegmentAt(250).name);

		// A ground distance of 2500 makes the segment moved after the first pass the harder one.
		// At 350 it lies in that moved copy, which now spans 300–400.
		stats.distanceGround_Session = 2500;
		CameraPassed(level, level.SegmentAt(50));
		Assert.Equal("harder", level.SegmentAt(350).name);
	}
}
