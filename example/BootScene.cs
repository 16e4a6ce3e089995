// Scene 0: the persistent object with the game's managers, and the splash that loads the main menu.
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	public static class BootScene {
		public static void Build() {
			// DontDestroyGameObject and every manager below share this one Globals object, so they
			// all stay or go together.
			GameObject g = new GameObject("Globals");
			g.AddComponent<DontDestroyGameObject>();
			g.AddComponent<Globals>();
			g.AddComponent<OptionManager>();
			g.AddComponent<StatsMgr>();
			g.AddComponent<MissionMgr>();
			g.AddComponent<PurchaseMgr>();
			g.AddComponent<FlurryKickoff>();
			AtlasManager atlases = g.AddComponent<AtlasManager>();
			// Each atlas and font reference is a new object with only its name set; the names are
			// the base names that Host registers with _SD and _HD suffixes.
			atlases.AtlasReferences = new List<UIAtlas> { new UIAtlas { name = "MenuAtlas" }, new UIAtlas { name = "GameAtlas" } };
			atlases.FontReferences = new List<UIFont> { new UIFont { name = "TitleFont" }, new UIFont { name = "TextFont" } };
			g.AddComponent<iXHighScoreBinding>();
			// The AdvanceRank button is parented under Globals, so it travels with that object.
			Ui.Button("AdvanceRank", g.transform, 400, -300).AddComponent<AdvanceRank>();

			Transform splash = Ui.Obj("Splash", null).transform;
			splash.gameObject.AddComponent<UIRoot>();
			Ui.Sprite("Logo", splash, "splash_logo");
			Ui.Label("Loading", splash, "Loading...", 0, -200);
			GameLoader loader = Ui.Obj("Loader", splash).AddComponent<GameLoader>();
			// Scene index 1 is the one Host registers as MenuScene.Build.
			loader.TargetScene = 1;
		}
	}
}
