// Stand-in for the engine's player loop: the host's entry points, the clock, destruction, scene loads and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public static class EngineHost {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> starts = new List<MonoBehaviour>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		internal static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static string[] layerNames = new string[32];
		internal static int building, cloning, pendingLoad = -1;
		internal static AsyncOperation pendingOp;
		static long fixedSteps, endPasses;
		const int FRAME = 0, FIXED = 1, END = 2, CHILD = 3;

		public static int ScreenWidth = 960, ScreenHeight = 640;
		public static string DeviceModel = "Stand-in Phone";
		public static SystemLanguage Language = SystemLanguage.English;
		internal static void Print(string s) {
			Console.WriteLine(s);
		}

		public static IEnumerable<GameObject> AllGameObjects { get { return objects.FindAll(g => !g.destroyed); } }
		public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }
		public static void SetLayerName(int layer, string name) { layerNames[layer] = name; }

		public static void Reset(string prefsPath, int seed = 0) {
			foreach (GameObject g in objects.ToArray()) if (g && g.transform.parent == null) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); starts.Clear(); routines.Clear(); pendingDestroys.Clear();
			scenes.Clear(); assets.Clear();
			layerNames = new string[32];
			PhysicsWorld.Reset();
			building = cloning = 0;
			pendingLoad = -1;
			pendingOp = null;
			Time.now = Time.fixedNow = Time.real = 0;
			Time.frameDelta = 0;
			Time.inFixed = false;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Application.loadedLevel = 0;
			Random.rng = new System.Random(seed);
			PlayerPrefs.Load(prefsPath);
		}

		public static void LoadScene(int buildIndex) {
			Action build;
			if (!scenes.TryGetValue(buildIndex, out build)) {
				Debug.LogError("Level " + buildIndex + " couldn't be loaded");
				return;
			}
			foreach (GameObject g in objects.ToArray()) if (g && g.transform.parent == null && !g.keep) DestroyNow(g);
			pendingDestroys.RemoveAll(p => !p.Key);
			Application.loadedLevel = buildIndex;
			building++;
			try { build(); } finally { building--; }
			if (building > 0) return;
			foreach (GameObject g in objects.ToArray()) g.held = false;
			foreach (GameObject g in objects.ToArray()) if (g && g.transform.parent == null) g.Refresh();
		}

		internal static void Release(GameObject root) {
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.held = false;
			root.Refresh();
		}

		public static void Run(float seconds) {
			for (int n = (int)Math.Round(seconds * 60); n > 0; n--) Frame();
		}

		public static void Frame() {
			Time.frameCount++;
			Time.real += 1 / 60.0;
			// Each Frame is exactly 1/60 s of real time, unlike Unity's measured frame time, so at
			// timeScale 1 with the 0.02 s fixed step, five frames in six run one fixed step and
			// the sixth runs none.
			Time.frameDelta = Time.timeScale / 60f;
			Time.now += Time.frameDelta;
			RunStarts();
			while (Time.timeScale > 0 && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-7) {
				Time.fixedNow += Time.fixedDeltaTime;
				fixedSteps++;
				Time.inFixed = true;
				try {
					Pass(MonoBehaviour.FIXED);
					PhysicsWorld.FixedStep(Time.fixedDeltaTime);
					Resume(FIXED);
				} finally { Time.inFixed = false; }
			}
			RunStarts();
			Pass(MonoBehaviour.UPDATE);
			Resume(FRAME);
			Pass(MonoBehaviour.LATE);
			ProcessDestroys();
			PhysicsWorld.FrameEnd();
			endPasses++;
			Resume(END);
			ProcessDestroys();
			if (pendingLoad >= 0) {
				int i = pendingLoad;
				AsyncOperation op = pendingOp;
				pendingLoad = -1;
				pendingOp = null;
				LoadScene(i);
				if (op != null) op.isDone = true;
			}
		}

		static void RunStarts() {
			while (starts.Count > 0) {
				MonoBehaviour[] l = starts.ToArray();
				starts.Clear();
				foreach (MonoBehaviour b in l) if (b.on && !b.started) { b.started = true; b.Call(MonoBehaviour.START); }
			}
		}

		static void Pass(int k) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.on || !b.Has(k)) continue;
				if (!b.started) {
					b.started = true;
					b.Call(MonoBehaviour.START);
					if (!b.on) continue;
				}
				b.Call(k);
			}
		}

		static void ProcessDestroys() {
			List<KeyValuePair<Object, double>> due = pendingDestroys.FindAll(p => p.Value <= Time.now);
			pendingDestroys.RemoveAll(p => p.Value <= Time.now);
			foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object o) {
			if (!o || o.dying) return;
			GameObject g = o as GameObject;
			if (g == null) {
				Component c = o as Component;
				// Destroying a Transform just marks it destroyed here, whereas Unity refuses and
				// logs an error saying to destroy the GameObject instead.
				if (c == null || c is Transform) { o.destroyed = true; return; }
				MonoBehaviour b = c as MonoBehaviour;
				c.dying = true;
				if (b != null) {
					b.Sync();
					StopCoroutines(b, null);
					if (b.awoken) b.Call(MonoBehaviour.DESTROY);
					behaviours.Remove(b);
				}
				c.gameObject.comps.Remove(c);
				c.destroyed = true;
				return;
			}
			Transform[] all = g.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in all) t.gameObject.dying = true;
			g.Refresh();
			foreach (Transform t in all)
				foreach (Component c in t.gameObject.comps.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null) {
						b.dying = true;
						StopCoroutines(b, null);
						if (b.awoken) b.Call(MonoBehaviour.DESTROY);
					}
				}
			g.transform.Unlink();
			foreach (Transform t in all) {
				foreach (Component c in t.gameObject.comps) c.destroyed = true;
				t.gameObject.destroyed = true;
			}
			objects.RemoveAll(x => x.destroyed);
			behaviours.RemoveAll(x => x.destroyed);
		}

		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e, string name) {
			if (!b || b.dying || !b.gameObject.ActiveInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { it = e, owner = b, name = name };
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour b, string name) {
			foreach (Coroutine c in routines) if (c.owner == (object)b && (name == null || c.name == name)) c.done = true;
		}

		static void Step(Coroutine c) {
			bool more;
			try { more = c.it.MoveNext(); } catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (c.done) return;
			if (!more) {
				c.done = true;
				foreach (Coroutine w in c.waiters) if (!w.done) Step(w);
				return;
			}
			object y = c.wait = c.it.Current;
			Coroutine child = y as Coroutine;
			c.kind = y is WaitForFixedUpdate ? FIXED : y is WaitForEndOfFrame ? END : child != null && !child.done ? CHILD : FRAME;
			c.stamp = c.kind == FIXED ? fixedSteps : c.kind == END ? endPasses : Time.frameCount;
			if (y is WaitForSeconds) c.until = Time.now + ((WaitForSeconds)y).seconds;
			if (c.kind == CHILD) child.waiters.Add(c);
		}

		static void Resume(int kind) {
			long now = kind == FIXED ? fixedSteps : kind == END ? endPasses : Time.frameCount;
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done || c.kind != kind || c.stamp >= now) continue;
				if (c.wait is WaitForSeconds && Time.now < c.until - 1e-7) continue;
				if (c.wait is WWW && !((WWW)c.wait).Await()) continue;
				if (c.wait is AsyncOperation && !((AsyncOperation)c.wait).isDone) continue;
				Step(c);
			}
			routines.RemoveAll(c => c.done);
		}
	}

	public static class Time {
		internal static double now, fixedNow, real;
		internal static float frameDelta;
		internal static bool inFixed;
		public static float time { get { return (float)(inFixed ? fixedNow : now); } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		/// <summary>
		/// Grows by 1/60 per Frame whatever timeScale is, and is not read from the wall clock as in
		/// Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static int frameCount { get; internal set; }
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }
		public static void LoadLevel(int index) { EngineHost.pendingLoad = index; }
		public static AsyncOperation LoadLevelAsync(int index) {
			EngineHost.pendingLoad = index;
			return EngineHost.pendingOp = new AsyncOperation();
		}
		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Print("OpenURL: " + url); }
	}
}
