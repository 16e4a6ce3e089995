// Scene 2: the HUD (built first, so the in-game menu manager has started when the player's state starts), then the world:
// the camera, the music, the level with its segment prefabs, the player's state, the car, the shuttle with the chopper.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example {
	public static class GameScene {
		// Ground lanes are 5 wide: columns 0-3 at x -7.5, -2.5, 2.5, 7.5. The car starts in 2, 3 holds the hazards,
		// 0 and 1 the oncoming traffic and the vehicle token.
		const float LANE = 5;
		/// <summary>
		/// Layer 0 holds every collectible and is the magnet's mask; 18 and 19 are the layers Host
		/// names "Obstacle" and "Drivable Surface".
		/// </summary>
		const int COIN_LAYER = 0, OBSTACLE_LAYER = 18, GROUND_LAYER = 19;
		const CollectableType COIN = CollectableType.Coin;

		public static void Build() {
			GameHud.Build();
			// The camera sits at (0.6, 8, -6), pitched 31.3 degrees down.
			GameObject cam = Ui.Obj("Main Camera", null, 0.6f, 8, -6);
			cam.tag = "MainCamera";
			cam.transform.localEulerAngles = new Vector3(31.3f, 0, 0);
			cam.AddComponent<Camera>().fieldOfView = 70;
			// A kinematic body and a trigger, so the camera hears the segments' level_component triggers.
			Box(cam, Vector3.zero, Vector3.one, true);
			cam.AddComponent<Rigidbody>().isKinematic = true;
			UniversalCamera uc = cam.AddComponent<UniversalCamera>();
			// -1 sets every bit, so both ground and air masks take in all layers.
			uc.camMaskGround = uc.camMaskAir = -1;

			GameObject music = Ui.Obj("GameMusic", null);
			music.AddComponent<BGMusicPlayer>();
			music.audio.clip = Clip("game_theme");
			music.audio.loop = true;

			Transform prefabs = Ui.Obj("LevelPrefabs", null).transform;
			// LevelPrefabs is deactivated so both segments built under it stay inactive templates;
			// LevelManager at z -40 holds them.
			prefabs.gameObject.active = false;
			LevelManager level = Ui.Obj("LevelManager", null, 0, 0, -40).AddComponent<LevelManager>();
			// The two prefabs differ only in busy: SegmentBusy adds a barrier in lane 2 at z 30
			// and a traffic car in lane 3 at z 120.
			level.segmentPrefabs = new[] { Segment("SegmentEasy", prefabs, false), Segment("SegmentBusy", prefabs, true) };

			PlayerStateRedux player = Ui.Obj("PlayerState", null).AddComponent<PlayerStateRedux>();
			// The car must exist before the shuttle, which starts at the car's x, 2.5.
			VehicleRedux car = Car();
			player.groundVehicle = car.gameObject;
			SplineShuttle shuttle = Ui.Obj("Shuttle", null, car.transform.position.x).AddComponent<SplineShuttle>();
			player.shuttle = shuttle;
			// The chopper is a child of the shuttle, so it moves with it.
			player.airVehicle = Chopper(shuttle.transform);
			// The camera follows the car's CamTarget, 1 above the car's pivot.
			uc.target = car.camTarget;
			uc.shuttle = shuttle.transform;
		}

		static VehicleRedux Car() {
			// x 2.5 = (2 - 1.5) * LANE, the centre of startingColumn 2.
			GameObject g = Ui.Obj("Car", null, 2.5f);
			g.tag = "Player";
			g.AddComponent<Rigidbody>().mass = 10;
			VehicleRedux v = g.AddComponent<VehicleRedux>();
			g.audio.clip = Clip("engine_loop");
			g.audio.loop = true;
			v.rampForce = 200;
			v.startingColumn = 2;
			v.bodyRoot = Ui.Obj("Body", g.transform).transform;
			// The body collider is solid, 2 by 1.4 by 4.5, centred 1.2 up.
			Box(v.bodyRoot.gameObject, new Vector3(0, 1.2f, 0), new Vector3(2, 1.4f, 4.5f), false);
			Mesh("Chassis", v.bodyRoot, new Vector3(0, 1, 0), new Vector3(2, 0.8f, 4.5f));
			Mesh("Cabin", v.bodyRoot, new Vector3(0, 1.7f, -0.3f), new Vector3(1.8f, 0.7f, 2.6f));
			// Wheels sit at x plus or minus 0.9 and z plus or minus 1.5, each a WheelCollider over
			// a Tyre mesh.
			v.frontWheels = new[] { Wheel("WheelFL", g.transform, -0.9f, 1.5f), Wheel("WheelFR", g.transform, 0.9f, 1.5f) };
			v.backWheels = new[] { Wheel("WheelRL", g.transform, -0.9f, -1.5f), Wheel("WheelRR", g.transform, 0.9f, -1.5f) };
			// Only the magnet field pulls coins; the invincibility one is built with magnet false.
			v.coinMagnetField = Field("MagnetField", g.transform, true);
			v.invincibilityField = Field("InvincibilityField", g.transform, false);
			v.chopperTransitionStage1 = Ui.Obj("ChopperStage1", g.transform, 0, 9, -2).transform;
			v.chopperTransitionStage2 = Ui.Obj("ChopperStage2", g.transform, 0, 4, 0).transform;
			v.camTarget = Ui.Obj("CamTarget", g.transform, 0, 1).transform;
			v.audioChangeLanes = Clip("change_lane");
			// Collisions adds the ExtraSound and CrashSound sources; the car shares ExtraSound and
			// gets a separate CoinSound for coins.
			VehicleCollisions c = Collisions(g);
			v.audioSrcExtras = c.audioSrcExtras;
			c.audioSrcCoins = Ui.Obj("CoinSound", g.transform).AddComponent<AudioSource>();
			return v;
		}

		static GameObject Chopper(Transform shuttle) {
			GameObject g = Ui.Obj("Chopper", shuttle);
			g.tag = "Player";
			Rigidbody rb = g.AddComponent<Rigidbody>();
			// Without gravity and kinematic, the chopper moves only as a child of the shuttle.
			rb.useGravity = false;
			rb.isKinematic = true;
			Box(g, Vector3.zero, new Vector3(3, 2.5f, 6), false);
			g.AddComponent<AudioSource>().clip = Clip("chopper_rotor");
			g.audio.loop = true;
			g.AddComponent<ChopperRedux>();
			ChopperExtras e = g.AddComponent<ChopperExtras>();
			ChopperAnimator a = g.AddComponent<ChopperAnimator>();
			e.bodyRoot = Ui.Obj("Body", g.transform).transform;
			// The order counts: index 2 is MainRotor and 3 is TailRotor, read by the next two
			// lines.
			List<Renderer> shown = new List<Renderer> { Mesh("Fuselage", e.bodyRoot, Vector3.zero, new Vector3(2.5f, 2.2f, 5)),
				Mesh("TailBoom", e.bodyRoot, new Vector3(0, 0.4f, -4.5f), new Vector3(0.5f, 0.5f, 4)),
				Mesh("MainRotor", e.bodyRoot, new Vector3(0, 1.3f, 0), new Vector3(9, 0.1f, 0.4f)),
				Mesh("TailRotor", e.bodyRoot, new Vector3(0.3f, 0.6f, -6.5f), new Vector3(0.1f, 1.6f, 0.3f)) };
			a.mainRotors = new[] { shown[2].transform };
			a.tailRotor = shown[3].transform;
			// allRenderers is a private instance field, so it is set by reflection; if it is
			// renamed, GetField returns null and this line throws.
			typeof(ChopperExtras).GetField("allRenderers", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(e, shown);
			e.camTarget = Ui.Obj("CamTarget", g.transform).transform;
			e.hatchDoorAnim = Ui.Obj("HatchDoor", e.bodyRoot, 0, -1, -1).AddComponent<Animation>();
			e.groundTransitionOutStage1 = Ui.Obj("GroundOut1", g.transform, 0, -2, 0).transform;
			e.groundTransitionOutStage2 = Ui.Obj("GroundOut2", g.transform, 0, -2, -7).transform;
			e.coinMagnetField = Field("MagnetField", g.transform, true);
			e.invincibilityField = Field("InvincibilityField", g.transform, false);
			e.audioVehicleStart = Clip("chopper_start");
			VehicleCollisions c = Collisions(g);
			e.audioSrcExtras = c.audioSrcExtras;
			e.audioSrcCollisions = c.audioSrcCollisions;
			// This must follow Collisions, so the collected sources take in ExtraSound and
			// CrashSound besides the rotor source.
			e.allAudioSrcs = g.GetComponentsInChildren<AudioSource>();
			return g;
		}

		static VehicleCollisions Collisions(GameObject g) {
			VehicleCollisions c = g.AddComponent<VehicleCollisions>();
			c.audioSrcExtras = Ui.Obj("ExtraSound", g.transform).AddComponent<AudioSource>();
			c.audioSrcCollisions = Ui.Obj("CrashSound", g.transform).AddComponent<AudioSource>();
			// Weak hits pick from two bump clips, strong hits from two crash clips.
			c.audioCollisionWeak = new[] { Clip("bump_1"), Clip("bump_2") };
			c.audioCollisionStrong = new[] { Clip("crash_1"), Clip("crash_2") };
			// Every public field whose name starts with "Audio_" gets a clip named after the rest
			// of the name in lower case; a field Audio_Coin would get "coin". A field of another
			// type would make SetValue throw.
			foreach (FieldInfo f in typeof(VehicleCollisions).GetFields())
				if (f.Name.StartsWith("Audio_"))
					f.SetValue(c, Clip(f.Name.Substring(6).ToLower()));
			return c;
		}

		static WheelCollider Wheel(string name, Transform car, float x, float z) {
			// Each wheel object sits 0.5 above the car's pivot.
			GameObject g = Ui.Obj(name, car, x, 0.5f, z);
			Mesh("Tyre", g.transform, Vector3.zero, new Vector3(0.4f, 1, 1));
			return g.AddComponent<WheelCollider>();
		}

		// A bubble that shows while its power-up lasts; the magnet one pulls coins in.
		static ForceField Field(string name, Transform vehicle, bool magnet) {
			GameObject g = Ui.Obj(name, vehicle, 0, 1);
			// The bubble is scaled to 6 and starts hidden, with both its renderer and colour tween
			// disabled.
			g.transform.localScale = Vector3.one * 6;
			g.AddComponent<MeshRenderer>().enabled = false;
			g.AddComponent<TweenColor>().enabled = false;
			ForceField f = g.AddComponent<ForceField>();
			f.useMagnet = magnet;
			// 1 << 0 is 1, the bit for COIN_LAYER, where Item puts every collectible.
			f.magnetLayerMask = 1 << COIN_LAYER;
			return f;
		}

		// One piece of road, 200 long: the ground, the two grids, the flight path, the trigger, what lies on it.
		static LevelSegment Segment(string name, Transform parent, bool busy) {
			Transform s = Ui.Obj(name, parent).transform;
			LevelSegment seg = s.gameObject.AddComponent<LevelSegment>();
			// Length 200 matches the road: centred at z 100 and 200 long, it spans z 0 to 200.
			seg.length = 200;
			// Lane -1 centres the road at x 0; Block places it at y 0.5, and y -0.5 with height 1
			// puts its top at y 0.
			Block("Road", s, -1, 100, new Vector3(20, 1, 200), "Untagged", GROUND_LAYER, false).transform.localPosition = new Vector3(0, -0.5f, 100);
			GameObject trigger = Ui.Obj("level_component", s);
			trigger.tag = "level_component";
			// Layer 2 is Unity's built-in Ignore Raycast; the trigger box, 40 wide and 100 tall
			// centred at y 25, covers the whole segment from z 0 to 200.
			trigger.layer = 2;
			Box(trigger, new Vector3(0, 25, 100), new Vector3(40, 100, 200), true);
			// The ground grid has 1 row of 4 cells of size 5, one per lane, at y 0.5; the sky grid
			// has 3 by 3 cells of size 6 at y 20.
			seg.groundGrid = Grid("GroundGrid", s, 0.5f, 1, 4, LANE);
			seg.skyGrid = Grid("SkyGrid", s, 20, 3, 3, 6);
			seg.flightPath = Ui.Obj("FlightPath", s).AddComponent<BezierPath>();
			// Five waypoints at z 0, 50, 100, 150 and 200, with heights alternating 20 and 22.
			for (int i = 0; i <= 4; i++)
				Ui.Obj("Waypoint" + i, seg.flightPath.transform, 0, 20 + (i % 2) * 2, 50 * i);

			// Each item is placed at the row's own origin on z; only the spacing field, here 8,
			// tells them apart along the road.
			Row("Coins", s, 2, 60, 8, true, COIN, COIN, COIN, COIN, COIN);
			// Eight power-ups, one of each listed type, in lane 2 from z 104, spaced 12.
			Row("PowerUps", s, 2, 104, 12, true, CollectableType.SpeedBoostSmall, CollectableType.SpeedBoostLarge, CollectableType.CoinMagnet,
				CollectableType.Invincible, CollectableType.HealthBoostSmall, CollectableType.HealthBoostLarge, CollectableType.MultiplierBoost, CollectableType.CoinBoost);
			Row("MagnetCoins", s, 1, 150, 8, true, COIN, COIN, COIN, COIN, COIN);
			Row("Token", s, 1, 70, 10, true, CollectableType.VehicleSwap);
			// Two patterns, one shown at a time.
			Transform groups = Ui.Obj("CoinPatterns", s).transform;
			groups.gameObject.AddComponent<DynamicCollections>();
			// lane takes 0 and then 3, so Pattern0 and Pattern3 each hold six coins at z 20; with
			// own false, only the CoinPatterns group's DynamicCollections handles them.
			for (int lane = 0; lane <= 3; lane += 3)
				Row("Pattern" + lane, groups, lane, 20, 6, false, COIN, COIN, COIN, COIN, COIN, COIN);
			Transform sky = Ui.Obj("SkyCollectibles", s).transform;
			BezierCollectionRedux path = sky.gameObject.AddComponent<BezierCollectionRedux>();
			path.usePositionZforStartDistance = false;
			path.startLineDistance = 30;
			sky.gameObject.AddComponent<DynamicCollections>();
			for (int i = 0; i < 15; i++)
				Item(sky, i == 7 ? CollectableType.VehicleSwap : COIN, i == 7 ? 0 : i < 10 ? 1 : 2).row = 1;

			// The fruit stand is a trigger; the cone and ramp are solid, and the cone gets a
			// rigidbody of mass 10.
			Block("FruitStand", s, 3, 60, new Vector3(3, 2, 2), "fruit stand", 0, true);
			Block("Cone", s, 3, 80, new Vector3(0.6f, 1, 0.6f), "cone", 0, false).AddComponent<Rigidbody>().mass = 10;
			Obstacle("Barrier", s, 3, 110);
			Block("Ramp", s, 3, 160, new Vector3(4, 0.8f, 4), "ramp", 0, false);
			Traffic(s, 3, 20);
			// Oncoming: one swerves round a barrier into lane 1, one is boxed in and stops.
			Traffic(s, 0, 190);
			Obstacle("Barrier", s, 0, 186);
			Traffic(s, 1, 140);
			// The barriers at z 136 in lanes 0 and 1 stand 4 short of the lane-1 car at 140.
			Obstacle("Barrier", s, 1, 136);
			Obstacle("Barrier", s, 0, 136);
			if (busy) {
				Obstacle("Barrier", s, 2, 30);
				Traffic(s, 3, 120);
			}
			return seg;
		}

		static GridGenerator Grid(string name, Transform seg, float y, int rows, int columns, float size) {
			// Both grids start at z 20 inside the segment.
			GridGenerator g = Ui.Obj(name, seg, 0, y, 20).AddComponent<GridGenerator>();
			g.rows = rows;
			g.columns = columns;
			g.cellSize = Vector3.one * size;
			return g;
		}

		// Collectibles in a lane, laid from z along the ground; a row of its own is switched on again each time the segment
		// spawns, one in a group by the group.
		static void Row(string name, Transform parent, int lane, float z, float spacing, bool own, params CollectableType[] types) {
			Transform r = Ui.Obj(name, parent, 0, 0, z).transform;
			r.gameObject.AddComponent<RaycastCollectionRedux>().spacing = spacing;
			if (own)
				r.gameObject.AddComponent<DynamicCollections>();
			foreach (CollectableType t in types)
				Item(r, t, lane);
		}

		static CollectibleRedux Item(Transform parent, CollectableType type, int column) {
			// x = (column - 1.5) * LANE: column 0 gives -7.5 and column 3 gives 7.5; every item
			// floats at y 2.
			GameObject g = Ui.Obj(type.ToString(), parent, (column - 1.5f) * LANE, 2);
			g.tag = "collectible";
			g.layer = COIN_LAYER;
			g.AddComponent<MeshRenderer>();
			Box(g, Vector3.zero, Vector3.one * 1.5f, true);
			CollectibleRedux c = g.AddComponent<CollectibleRedux>();
			c.TypeOfCollectible = type;
			c.column = column;
			// Only coins get ChaseVehicle.
			if (type == COIN)
				g.AddComponent<ChaseVehicle>();
			return c;
		}

		static void Obstacle(string name, Transform seg, int lane, float z) {
			// Obstacles are 4 by 2 by 2 triggers on the obstacle layer, aligned to their lane.
			GameObject g = Block(name, seg, lane, z, new Vector3(4, 2, 2), "obstacle", OBSTACLE_LAYER, true);
			g.AddComponent<Obstacle>();
			g.AddComponent<GroundAlignment>().assignedLane = lane;
		}

		// A traffic car stands on its pivot; lanes 0 and 1 face back down the road.
		static void Traffic(Transform seg, int lane, float z) {
			// The car stands at road height y 0; its unit box centred 0.5 up spans local y 0 to 1,
			// which is 0 to 1.5 after scaling.
			GameObject g = Ui.Obj("Traffic", seg, (lane - 1.5f) * LANE, 0, z);
			g.tag = "ground_vehicle";
			g.layer = OBSTACLE_LAYER;
			g.transform.localScale = new Vector3(2, 1.5f, 4.5f);
			// Lanes 0 and 1 turn 180 degrees about y to face back down the road.
			if (lane < 2)
				g.transform.localEulerAngles = new Vector3(0, 180, 0);
			g.AddComponent<MeshRenderer>();
			Box(g, new Vector3(0, 0.5f, 0), Vector3.one, true);
			g.AddComponent<Rigidbody>().isKinematic = true;
			g.AddComponent<NPCRedux>();
			// This method never adds GroundAlignment, so one must already be on the object once
			// NPCRedux is added.
			g.GetComponent<GroundAlignment>().assignedLane = lane;
		}

		// A box sized by its scale, standing on the road in a lane (-1: centred).
		static GameObject Block(string name, Transform seg, int lane, float z, Vector3 size, string tag, int layer, bool trigger) {
			// y = size.y / 2 sets the bottom on the road at y 0; a cone of height 1 sits at 0.5.
			GameObject g = Ui.Obj(name, seg, lane < 0 ? 0 : (lane - 1.5f) * LANE, size.y / 2, z);
			g.transform.localScale = size;
			g.tag = tag;
			g.layer = layer;
			g.AddComponent<MeshRenderer>();
			// The unit box matches the scaled size, because scale already carries the dimensions.
			Box(g, Vector3.zero, Vector3.one, trigger);
			return g;
		}

		static Renderer Mesh(string name, Transform parent, Vector3 at, Vector3 size) {
			GameObject g = Ui.Obj(name, parent, at.x, at.y, at.z);
			g.transform.localScale = size;
			// Only a MeshRenderer is added here, with no mesh set.
			return g.AddComponent<MeshRenderer>();
		}

		static void Box(GameObject g, Vector3 center, Vector3 size, bool trigger) {
			BoxCollider b = g.AddComponent<BoxCollider>();
			b.center = center;
			b.size = size;
			b.isTrigger = trigger;
		}

		static AudioClip Clip(string name) {
			// Each clip is a new object with only its name set.
			return new AudioClip { name = name };
		}
	}
}
