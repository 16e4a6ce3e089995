// Scene 1: the main menu: its manager and panels, the spinning chopper and the music.
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	public static class MenuScene {
		static MenuManager_R manager;
		/// <summary>
		/// home is set in Build before the first Page call, because Page places its buttons on it.
		/// </summary>
		static GameObject home;

		public static void Build() {
			GameObject cam = Ui.Obj("Main Camera", null, 0, 1, -10);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			GameObject chopper = Ui.Obj("MenuChopper", null, 0, 0, 5);
			chopper.AddComponent<MeshRenderer>();
			MenuChopperSpin spin = chopper.AddComponent<MenuChopperSpin>();
			// The rotors are empty transforms placed above and behind the body.
			spin.mainRotor = Ui.Obj("MainRotor", chopper.transform, 0, 1.2f).transform;
			spin.tailRotor = Ui.Obj("TailRotor", chopper.transform, 0, 0.8f, -3).transform;
			// The keys "setting_sound" and "setting_music" match the ones the Options checkboxes
			// build from "setting_" plus the lower-case name.
			Loop(chopper, "chopper_rotor", "setting_sound");
			AudioSource music = Loop(Ui.Obj("MenuMusic", null), "menu_theme", "setting_music");

			Transform prefabs = Ui.Obj("Prefabs", null).transform;
			prefabs.gameObject.active = false;
			Transform root = Ui.Obj("UI Root", null).transform;
			root.gameObject.AddComponent<UIRoot>();
			// The UI root has its own camera, separate from the main camera.
			Ui.Obj("Camera", root).AddComponent<Camera>();
			manager = Ui.Obj("MenuManager", root).AddComponent<MenuManager_R>();
			manager.isMainMenu = true;
			manager.audioClip = new AudioClip { name = "menu_swipe" };
			home = manager.HomeMenu = Ui.Panel("Home", root);
			Ui.Sprite("Title", home.transform, "title_logo", 0, 250);
			// Play loads scene 2, GameScene, and is handed the menu music source.
			SceneLauncher play = Ui.Button("Play", home.transform, 0, 180).AddComponent<SceneLauncher>();
			play.sceneIndex = 2;
			play.musicPlayer = music;

			// The Page y values 120, 60, 0, -60, -120, -180 and -240 stack the Home buttons 60
			// apart, below Play at 180.
			Transform options = Page("Options", root, 120);
			manager.OptionsGO = options.gameObject;
			string[] keys = { "Music", "Sound", "Tutorial" };
			for (int i = 0; i < keys.Length; i++)
				Ui.Checkbox(keys[i], options, 0, 100 - 80 * i).gameObject.AddComponent<ToggleOption>().SettingKey = "setting_" + keys[i].ToLower();

			Transform missions = Page("Missions", root, 60);
			MenuMissionsScreen screen = missions.gameObject.AddComponent<MenuMissionsScreen>();
			GameObject list = Ui.Obj("MissionList", missions, 0, 100);
			list.AddComponent<UIDraggablePanel>();
			list.AddComponent<UIGrid>().cellHeight = 80;
			MissionAdapter adapter = screen.missionListController = list.AddComponent<MissionAdapter>();
			// The cell template is built under the inactive prefabs and given to the adapter; its
			// fields are filled on the same object afterwards.
			MissionCell cell = Ui.Obj("MissionCell", prefabs).AddComponent<MissionCell>();
			adapter.missionCellPrefab = cell.gameObject;
			cell.missionIcon = Ui.Sprite("Icon", cell.transform, "missions_incompleteIcon", -300);
			cell.missionTitle = Ui.Label("Title", cell.transform, "", -200, 15);
			cell.missionDescription = Ui.Label("Description", cell.transform, "", -200, -15);
			screen.starMeter = Ui.Obj("StarMeter", missions, 0, 200).AddComponent<StarMeter>();
			for (int i = 0; i < 10; i++)
				Ui.Sprite(i + "_star", screen.starMeter.transform, "missions_starEmpty", 50 * i - 225);
			screen.rankLabel = Ui.Sprite("RankBadge", missions, "002_Pilot_Status", 0, 260).gameObject.AddComponent<RankLabel>();
			// The arrows send OnArrowLeft and OnArrowRight to the Missions panel's own object.
			Message(Ui.Button("ArrowLeft", missions, -400, 0), missions.gameObject, "OnArrowLeft");
			Message(Ui.Button("ArrowRight", missions, 400, 0), missions.gameObject, "OnArrowRight");

			Transform stats = Page("Stats", root, 0);
			StatsScreen ss = stats.gameObject.AddComponent<StatsScreen>();
			// Stat rows go down 50 apiece from y 200, so row 7 sits at -150, all at x 200.
			ss.CoinBalanceLabel = Stat("CoinBalance", stats, 0);
			ss.HighestScoreLabel = Stat("HighestScore", stats, 1);
			ss.LongestRunLabel = Stat("LongestRun", stats, 2);
			ss.MostCoinsLabel = Stat("MostCoins", stats, 3);
			ss.TotalGamesLabel = Stat("TotalGames", stats, 4);
			ss.TotalDistanceLabel = Stat("TotalDistance", stats, 5);
			ss.TotalCoinsLabel = Stat("TotalCoins", stats, 6);
			ss.MultiplierLabel = Stat("Multiplier", stats, 7);

			Transform board = Page("Leaderboard", root, -60);
			LeaderboardScreen ls = board.gameObject.AddComponent<LeaderboardScreen>();
			ls.leaderboardTable = Ui.Obj("Table", board, 0, 200).AddComponent<UITable>();
			// The leaderboard entry template is built under the inactive prefabs, like the mission
			// cell.
			LeaderboardEntry entry = Ui.Obj("LeaderboardEntry", prefabs).AddComponent<LeaderboardEntry>();
			entry.labelPlayerName = Ui.Label("PlayerName", entry.transform, "", -200);
			entry.labelScore = Ui.Label("Score", entry.transform, "", 200);
			ls.prefabLeaderboardEntry = entry.gameObject;

			Transform store = Page("Store", root, -120);
			MenuGroup group = store.gameObject.AddComponent<MenuGroup>();
			group.CoinBalanceDisplay = Ui.Label("Wallet", store, "0", 350, 250);
			group.CoinBalanceDisplay.gameObject.AddComponent<UILabelCoinsWallet>();
			group.CoinBalanceIcon = Ui.Sprite("CoinIcon", store, "icon_coin", 300, 250);
			group.Menus = new List<GameObject>();
			Transform tabs = Ui.Obj("Tabs", store, 0, 180).transform;
			string[] menus = { "Upgrades", "CoinPacks", "Coupon", "FreeCoins" };
			for (int i = 0; i < menus.Length; i++) {
				GameObject menu = Ui.Obj(menus[i], store);
				group.Menus.Add(menu);
				// Tabs sit at x -300, -100, 100 and 300; only the first, Upgrades, starts checked.
				MenuGroupAction tab = Ui.Checkbox(menus[i] + "Tab", tabs, 200 * i - 300, 0, i == 0, tabs).gameObject.AddComponent<MenuGroupAction>();
				tab.ParentGroup = group;
				tab.MenuContent = menu;
			}
			string[] rows = { "SpeedBoost", "MegaBoost", "Invincibility", "Magnet", "Multiplier" };
			// rows and types are parallel arrays read by the same index, so they must stay the
			// same length and order.
			CollectableType[] types = { CollectableType.SpeedBoostSmall, CollectableType.SpeedBoostLarge, CollectableType.Invincible, CollectableType.CoinMagnet, CollectableType.MultiplierBoost };
			for (int i = 0; i < rows.Length; i++) {
				GameObject row = Ui.Button(rows[i], group.Menus[0].transform, 0, 100 - 80 * i);
				PowerUpLevel p = row.AddComponent<PowerUpLevel>();
				p.powerupType = types[i];
				p.descriptionLabel = Ui.Label("Description", row.transform, "", -100);
				p.levelOneIndicator = Ui.Sprite("Level1", row.transform, "upgrade_pip", 100);
				p.levelTwoIndicator = Ui.Sprite("Level2", row.transform, "upgrade_pip", 130);
				p.levelThreeIndicator = Ui.Sprite("Level3", row.transform, "upgrade_pip", 160);
				p.priceLabel = Ui.Label("Price", row.transform, "", 250);
			}
			// PurchaseMgr was added to Globals in BootScene, so scene 0 must have run; with no
			// such object, FindObjectOfType returns null and .gameObject throws.
			GameObject shop = ((PurchaseMgr)Object.FindObjectOfType(typeof(PurchaseMgr))).gameObject;
			int[] packs = { 3000, 7000, 30000 };
			for (int i = 0; i < packs.Length; i++)
				Message(Ui.Button("Coins" + packs[i], group.Menus[1].transform, 0, 80 - 80 * i), shop, "PurchaseProduct" + packs[i]);
			UIInput code = Ui.Obj("CouponInput", group.Menus[2].transform, 0, 50).AddComponent<UIInput>();
			code.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 60, 1);
			RedeemCouponAction redeem = Ui.Button("Redeem", group.Menus[2].transform, 0, -50).AddComponent<RedeemCouponAction>();
			redeem.CouponInput = code;
			// Both URLs in this scene come from Host.web, so the Host must have started its server
			// first.
			redeem.STATUS_URL = Host.web.PromoUrl;
			GameObject like = Ui.Button("LikeUs", group.Menus[3].transform);
			// One button carries both a one-time coin grant and a link opener.
			like.AddComponent<CoinsOnClickOneTime>();
			like.AddComponent<OpenURL>().TargetURL = "https://social.example/pelbevik";

			Transform vehicles = Page("Vehicles", root, -180);
			VehicleSelector sel = vehicles.gameObject.AddComponent<VehicleSelector>();
			sel.leftButton = Ui.Button("Prev", vehicles, -300, 0).AddComponent<DelegatingButton>();
			sel.rightButton = Ui.Button("Next", vehicles, 300, 0).AddComponent<DelegatingButton>();
			sel.playButton = Ui.Button("Drive", vehicles, 0, -200).AddComponent<DelegatingButton>();
			string[] models = { "2012", "2010", "2001" };
			sel.vehicleSelectionGroups = new Transform[models.Length];
			for (int i = 0; i < models.Length; i++) {
				Transform g = sel.vehicleSelectionGroups[i] = Ui.Obj("Vehicle" + models[i], vehicles).transform;
				VehicleSelectorOption o = g.gameObject.AddComponent<VehicleSelectorOption>();
				// Casting i maps the models in order onto the enum: index 0, "2012", becomes the
				// first option, so both orders must agree.
				o.vehicleSelectionType = (VehicleSelectionManager.VehicleSelectionOption)i;
				Ui.Obj("Model", g).AddComponent<MeshRenderer>();
				Ui.Label("Name", g, models[i] + " model", 0, 150);
				// Each vehicle group's overlay is its "vehicle_locked" sprite.
				o.overlay = Ui.Sprite("Locked", g, "vehicle_locked").transform;
			}

			Transform toy = Page("Toy", root, -240);
			BuyToyPanelControl tp = toy.gameObject.AddComponent<BuyToyPanelControl>();
			tp.ToyDesc = Ui.Label("ToyDesc", toy, "", 0, 100);
			// The button's UIButton is read from the object Ui.Button returns.
			tp.BuyButton = Ui.Button("BuyToy", toy, 0, -150).GetComponent<UIButton>();
			tp.BuyButton.gameObject.AddComponent<OpenURL>().TargetURL = "https://shop.example/toy";
			tp.STATUS_URL = Host.web.ToyStatusUrl;
		}

		static AudioSource Loop(GameObject g, string clip, string key) {
			g.AddComponent<AudioSourceOnOptionChanged>().key = key;
			g.audio.clip = new AudioClip { name = clip };
			g.audio.loop = true;
			return g.audio;
		}

		// A panel NAME + "Menu" opened by Home's button NAME, with a Back button.
		static Transform Page(string name, Transform root, float y) {
			// The panel is named name + "Menu", such as "StoreMenu", which Host's path search can
			// reach as "StoreMenu/Back".
			GameObject panel = Ui.Panel(name + "Menu", root);
			// Opening a page hides Home; the page's Back button is marked IsBackButton and has no
			// targets.
			SwapMenuAction open = Ui.Button(name, home.transform, 0, y).AddComponent<SwapMenuAction>();
			open.manager = manager;
			open.showTarget = panel.GetComponent<UIPanel>();
			open.hideTarget = home.GetComponent<UIPanel>();
			SwapMenuAction back = Ui.Button("Back", panel.transform, -400, 250).AddComponent<SwapMenuAction>();
			back.manager = manager;
			back.IsBackButton = true;
			return panel.transform;
		}

		static void Message(GameObject button, GameObject target, string function) {
			UIButtonMessage m = button.AddComponent<UIButtonMessage>();
			m.target = target;
			m.functionName = function;
		}

		static UILabel Stat(string name, Transform panel, int row) {
			// Every stat label starts empty at x 200.
			return Ui.Label(name, panel, "", 200, 200 - 50 * row);
		}
	}
}
