// Scene 2's interface: the HUD, the in-game menu manager with its panels, and the tutorial.
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	public static class GameHud {
		/// <summary>
		/// Build sets manager, and Hud and Restart read it, so Build must assign it before it calls
		/// either helper.
		/// </summary>
		static MenuManager_R manager;
		/// <summary>
		/// Holds the MissionCell template that Missions hands to each mission list; it must be set
		/// before the first Missions call.
		/// </summary>
		static GameObject cell;

		public static void Build() {
			Transform root = Ui.Obj("UI Root", null).transform;
			root.gameObject.AddComponent<UIRoot>();
			Transform prefabs = Ui.Obj("Prefabs", null).transform;
			// Deactivating Prefabs keeps the MissionCell under it inactive, so Host's find and
			// show, which only walk active objects and ancestors, never reach it.
			prefabs.gameObject.active = false;
			MissionCell mc = Ui.Obj("MissionCell", prefabs).AddComponent<MissionCell>();
			mc.missionIcon = Ui.Sprite("Icon", mc.transform, "missions_incompleteIcon", -300);
			mc.missionTitle = Ui.Label("Title", mc.transform, "", -200, 15);
			mc.missionDescription = Ui.Label("Description", mc.transform, "", -200, -15);
			cell = mc.gameObject;
			manager = Ui.Obj("MenuManager", root).AddComponent<MenuManager_R>();
			manager.audioClip = new AudioClip { name = "menu_swipe" };

			// The chained assignment stores the panel on the manager and keeps a local for the
			// wiring below.
			GameObject countdown = manager.Countdown = Ui.Panel("Countdown", root);
			ResumeCountdownScreen cs = countdown.AddComponent<ResumeCountdownScreen>();
			cs.titleSprite = Ui.Label("Title", countdown.transform, "Get ready", 0, 150);
			// The three digit labels get no coordinates, so all three share one spot.
			cs.sprite1 = Ui.Label("1", countdown.transform, "1");
			cs.sprite2 = Ui.Label("2", countdown.transform, "2");
			cs.sprite3 = Ui.Label("3", countdown.transform, "3");
			cs.overlaySprite = Ui.Sprite("Overlay", countdown.transform, "overlay_black");

			GameObject pause = manager.PauseMenu = Ui.Panel("Pause", root);
			PauseMenuScreen ps = pause.AddComponent<PauseMenuScreen>();
			ps.ScoreLabel = Ui.Label("Score", pause.transform, "0", 0, 200);
			ps.DistanceLabel = Ui.Label("Distance", pause.transform, "0M", 0, 160);
			ps.CoinsLabel = Ui.Label("Coins", pause.transform, "0", 0, 120);
			ps.MultiplierLabel = Ui.Label("Multiplier", pause.transform, "1x", 0, 80);
			ps.missionStatus = Ui.Label("MissionStatus", pause.transform, "", 200, 40);
			ps.rankLabel = Ui.Label("Rank", pause.transform, "", -200, 40);
			// The pause and game-over panels each get their own MissionList from Missions, both
			// fed the same cell template.
			ps.missionList = Missions(pause.transform);
			// Resume needs the countdown screen cs, which is why the countdown panel is built
			// before the pause panel.
			ResumeGameAction resume = Ui.Button("Resume", pause.transform, 0, -150).AddComponent<ResumeGameAction>();
			resume.Manager = manager;
			resume.Countdown = cs;
			// On row y -200 the pause buttons sit at x -300 (Restart), 0 (MainMenu) and 300
			// (GiveUp).
			Restart(pause.transform, -300);
			Ui.Button("MainMenu", pause.transform, 0, -200).AddComponent<ReturnToMainMenu>();
			// GiveUp carries two components: GameOver, and a SwapMenuAction that hides the pause
			// panel and has no showTarget set.
			GameObject giveUp = Ui.Button("GiveUp", pause.transform, 300, -200);
			giveUp.AddComponent<GameOver>();
			SwapMenuAction leave = giveUp.AddComponent<SwapMenuAction>();
			leave.manager = manager;
			leave.hideTarget = pause.GetComponent<UIPanel>();

			GameObject over = manager.GameOverMenu = Ui.Panel("GameOver", root);
			GameOverScreen gs = over.AddComponent<GameOverScreen>();
			// The game-over panel carries its own AudioSource with the game_over clip; Host's show
			// prints it as playing=game_over while it plays.
			over.AddComponent<AudioSource>().clip = new AudioClip { name = "game_over" };
			gs.CoinBalanceLabel = Ui.Label("Wallet", over.transform, "0", 300, 250);
			gs.ScoreLabel = Ui.Label("Score", over.transform, "0", 0, 200);
			gs.DistanceLabel = Ui.Label("Distance", over.transform, "0M", 0, 160);
			gs.CoinsLabel = Ui.Label("Coins", over.transform, "0", 0, 120);
			gs.MultiplierLabel = Ui.Label("Multiplier", over.transform, "1x", 0, 80);
			gs.missionList = Missions(over.transform);
			Restart(over.transform, -300);
			Ui.Button("MainMenu", over.transform, 0, -200).AddComponent<ReturnToMainMenu>();

			GameObject share = manager.ShareGO = Ui.Panel("Share", root);
			// ShareScore sits on the game-over panel and swaps it for the share panel; the share
			// panel's Back button is marked IsBackButton and has no targets.
			SwapMenuAction open = Ui.Button("ShareScore", over.transform, 300, -200).AddComponent<SwapMenuAction>();
			open.manager = manager;
			open.showTarget = share.GetComponent<UIPanel>();
			open.hideTarget = over.GetComponent<UIPanel>();
			ShareMenuControl sc = share.AddComponent<ShareMenuControl>();
			sc.ScoreLabel = Ui.Label("Message", share.transform, "", 0, 150);
			sc.CharCountLabel = Ui.Label("CharCount", share.transform, "0/140", 300, 50);
			sc.StatusInput = Ui.Obj("StatusInput", share.transform, 0, 50).AddComponent<UIInput>();
			// The 500 by 60 box collider lets the input take clicks; Host's type command finds it
			// by its UIInput component.
			sc.StatusInput.gameObject.AddComponent<BoxCollider>().size = new Vector3(500, 60, 1);
			// TextCounter sits on the input itself and writes to the character-count label, with
			// the score label as its fixed text.
			TextCounter counter = sc.StatusInput.gameObject.AddComponent<TextCounter>();
			counter.FixedTextLabel = sc.ScoreLabel;
			counter.CountDisplayLabel = sc.CharCountLabel;
			// Post reads the same label and input that the share control holds.
			PostBtnAction post = Ui.Button("Post", share.transform, 0, -50).AddComponent<PostBtnAction>();
			post.ScoreLabel = sc.ScoreLabel;
			post.StatusInput = sc.StatusInput;
			GameObject fb = Ui.Button("Facebook", share.transform, -200, -150);
			// The Facebook and Twitter buttons each own a Status label that starts at "Connect".
			fb.AddComponent<FacebookButton>().ButtonStatusLabel = Ui.Label("Status", fb.transform, "Connect");
			GameObject tw = Ui.Button("Twitter", share.transform, 200, -150);
			tw.AddComponent<TwitterButton>().ButtonStatusLabel = Ui.Label("Status", tw.transform, "Connect");
			SwapMenuAction back = Ui.Button("Back", share.transform, -400, 250).AddComponent<SwapMenuAction>();
			back.manager = manager;
			back.IsBackButton = true;

			// Left active (off screen): ShowDebugDisplay.Awake finds it only so.
			GameObject debug = manager.DebugDisplay = Ui.Panel("DebugDisplay", root);
			debug.active = true;
			// The three labels report the segment name and the chopper's and car's positions; the
			// HUD's DebugButton carries ShowDebugDisplay.
			DebugInfoPanel dp = debug.AddComponent<DebugInfoPanel>();
			dp.segmentNameLabel = Ui.Label("Segment", debug.transform, "", 0, 100);
			dp.chopperLocalPositionLabel = Ui.Label("ChopperPosition", debug.transform, "", 0, 50);
			dp.suvLocalPositionLabel = Ui.Label("CarPosition", debug.transform, "", 0, 0);

			// Hud runs after manager is set, because PauseButton reads it.
			Hud(root);

			TutorialMgr tm = Ui.Obj("Tutorial", root).AddComponent<TutorialMgr>();
			manager.TutorialMgrGO = tm.gameObject;
			tm.tutorialScreens = new List<UIPanelAlpha>();
			string[] steps = { "swipe", "coins", "powerups", "token", "fly" };
			// Builds Tutorial0 to Tutorial4 in step order; each adds its UIPanelAlpha to the list,
			// shows for 2, and uses sprite "tutorial_" + step, so index 0 shows tutorial_swipe.
			for (int i = 0; i < steps.Length; i++) {
				GameObject s = Ui.Obj("Tutorial" + i, tm.transform);
				tm.tutorialScreens.Add(s.AddComponent<UIPanelAlpha>());
				s.AddComponent<TutorialScreen>().DisplayTime = 2;
				Ui.Sprite("Picture", s.transform, "tutorial_" + steps[i]);
			}
		}

		static void Hud(Transform root) {
			Transform hud = Ui.Obj("HUD", root).transform;
			// Score and coin count sit at the top right (350, 280), with the coin icon 60 left of
			// the coin count.
			ScoreHUD sh = Ui.Obj("Score", hud, 350, 280).AddComponent<ScoreHUD>();
			sh.scoreLabel = Ui.Label("Points", sh.transform, "0");
			sh.coinLabel = Ui.Label("Coins", sh.transform, "0", 0, -40);
			Ui.Sprite("CoinIcon", sh.transform, "icon_coin", -60, -40);

			MultiplierHUD mh = Ui.Obj("Multiplier", hud, 350, 180).AddComponent<MultiplierHUD>();
			mh.multLabel = Ui.Label("Factor", mh.transform, "1x");
			mh.ProgressBars = new List<UIFilledSprite>();
			// Nine bars at x = 20 * i - 200: Bar0 at -200, Bar8 at -40, all 40 below the
			// multiplier label.
			for (int i = 0; i < 9; i++)
				mh.ProgressBars.Add(Fill("Bar" + i, mh.transform, "hud_multBar", 20 * i - 200, -40));

			HealthHUD hh = Ui.Obj("Health", hud, -350, 280).AddComponent<HealthHUD>();
			hh.HealthSegments = new List<UISprite>();
			// One segment per PlayerStateRedux.MAX_HITS, 30 apart from x 0; a MAX_HITS of zero
			// leaves the list empty.
			for (int i = 0; i < PlayerStateRedux.MAX_HITS; i++)
				hh.HealthSegments.Add(Ui.Sprite("Health" + i, hh.transform, "hud_health", 30 * i));

			VehicleHUD vh = Ui.Obj("Vehicle", hud, -350, 230).AddComponent<VehicleHUD>();
			vh.ChopperIcon = Ui.Sprite("ChopperIcon", vh.transform, "hud_chopper");
			vh.SUVIcon = Ui.Sprite("CarIcon", vh.transform, "hud_car");

			// Anchored to the top left: its hidden place is x -200, off the screen's edge.
			Transform left = Ui.Obj("TopLeft", hud, -480, 320).transform;
			// PauseGameAction gets the manager that Build set before calling Hud.
			Ui.Button("PauseButton", left, 50, -40).AddComponent<PauseGameAction>().Manager = manager;
			ChopperTimeoutHUD ct = Ui.Obj("ChopperTime", left, 120, -150).AddComponent<ChopperTimeoutHUD>();
			ct.spriteBackgroundFrame = Ui.Sprite("Frame", ct.transform, "hud_timeFrame");
			ct.spriteBackground = Ui.Sprite("Background", ct.transform, "hud_timeBg");
			ct.ProgressSprite = Fill("Progress", ct.transform, "hud_timeBar", 0, 0);
			// The time label starts at ":30" and sits 60 to the right of the frame.
			ct.TimeLabel = Ui.Label("Time", ct.transform, ":30", 60);

			Ui.Obj("PowerUp", hud, 0, 200).AddComponent<PowerUpIndicator>();
			UILabel bonus = Ui.Label("BonusPoints", hud, "", 0, 100);
			// Alpha 0 keeps the bonus label unseen until BonusPointHandler on the same object
			// changes it.
			bonus.alpha = 0;
			bonus.gameObject.AddComponent<BonusPointHandler>();

			NotificationHUD nh = Ui.Obj("Notification", hud, 0, 450).AddComponent<NotificationHUD>();
			nh.labelLarge = Ui.Label("Large", nh.transform, "", 0, 20);
			nh.labelSmall = Ui.Label("Small", nh.transform, "", 0, -20);
			nh.iconStar = Ui.Sprite("Star", nh.transform, "icon_star", -250);
			nh.iconTrophy = Ui.Sprite("Trophy", nh.transform, "icon_trophy", -250);
			nh.gameObject.AddComponent<UIPlayTween>();
			// The tween would slide the notification from its start at (0, 450) down to (0, 250)
			// over half a second; it is disabled, so it waits for the UIPlayTween on the same
			// object.
			TweenPosition slide = nh.gameObject.AddComponent<TweenPosition>();
			slide.from = nh.transform.localPosition;
			slide.to = new Vector3(0, 250, 0);
			slide.duration = 0.5f;
			slide.enabled = false;

			Ui.Button("ChopperButton", hud, 400, -250).AddComponent<TransitionAirVehicle>();
			Ui.Button("DebugButton", hud, 400, -180).AddComponent<ShowDebugDisplay>();
		}

		// A restart button also sends HideGameMenus, which nothing on the restart path calls.
		static void Restart(Transform panel, float x) {
			// Both panels pass x -300, so each restart button lands at (-300, -200).
			GameObject b = Ui.Button("Restart", panel, x, -200);
			b.AddComponent<RestartGameAction>();
			UIButtonMessage m = b.AddComponent<UIButtonMessage>();
			// The message targets the manager's object, so manager must already exist when Restart
			// runs.
			m.target = manager.gameObject;
			m.functionName = "HideGameMenus";
		}

		static MissionAdapter Missions(Transform panel) {
			GameObject list = Ui.Obj("MissionList", panel);
			list.AddComponent<UIDraggablePanel>();
			// The HUD's lists use 60-high cells; the main menu's list uses 80.
			list.AddComponent<UIGrid>().cellHeight = 60;
			MissionAdapter adapter = list.AddComponent<MissionAdapter>();
			adapter.missionCellPrefab = cell;
			return adapter;
		}

		static UIFilledSprite Fill(string name, Transform parent, string sprite, float x, float y) {
			// Only the sprite name is set; the position comes from Ui.Obj's x and y.
			UIFilledSprite f = Ui.Obj(name, parent, x, y).AddComponent<UIFilledSprite>();
			f.spriteName = sprite;
			return f;
		}
	}
}
