// The game's host: builds the scenes, runs the player loop and plays the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using WebServices;

namespace Example {
	public sealed class Host : IDisposable {
		/// <summary>
		/// Each path is registered twice, once with _SD and once with _HD.
		/// </summary>
		static readonly string[] atlases = { "GUI/Atlas/MenuAtlas", "GUI/Atlas/GameAtlas", "GUI/Fonts/TitleFont", "GUI/Fonts/TextFont" };
		/// <summary>
		/// web is static so MenuScene.Build can read its URLs through Host.web; building a second
		/// Host replaces it.
		/// </summary>
		internal static ApiServer web;

		public ApiServer Web { get { return web; } }

		public Host(string prefsPath) {
			EngineHost.Reset(prefsPath);
			EngineHost.SetLayerName(18, "Obstacle");
			EngineHost.SetLayerName(19, "Drivable Surface");
			foreach (string a in atlases)
				foreach (string size in new[] { "_SD", "_HD" }) {
					string path = a + size, name = Path.GetFileName(path);
					// The asset name is the file part of the path: "GUI/Atlas/MenuAtlas_SD" gives
					// "MenuAtlas_SD". Paths with "Atlas" become UIAtlas and the rest UIFont.
					EngineHost.RegisterAsset(path, a.Contains("Atlas") ? (UnityEngine.Object)new UIAtlas { name = name } : new UIFont { name = name });
				}
			web = new ApiServer();
			// The server starts before any scene loads because MenuScene.Build reads its URLs;
			// scene 0 loads last.
			web.Start();
			EngineHost.RegisterScene(0, BootScene.Build);
			EngineHost.RegisterScene(1, MenuScene.Build);
			EngineHost.RegisterScene(2, GameScene.Build);
			EngineHost.LoadScene(0);
		}

		public string Do(string commands) {
			StringWriter sw = new StringWriter();
			TextWriter old = Console.Out;
			// Console output is redirected so everything Run prints ends up in the returned
			// string; finally puts the old writer back even if a line throws.
			Console.SetOut(sw);
			try {
				foreach (string line in commands.Split('\n'))
					try {
						Run(line);
					} catch (Exception e) {
						Console.WriteLine("bad command: " + e.Message);
					}
			} finally {
				Console.SetOut(old);
			}
			return sw.ToString();
		}

		public void Dispose() {
			web.Stop();
		}

		static void Run(string line) {
			// Only " #" starts a trailing comment, so "wait 1 # pause" becomes "wait 1", while a
			// "#" with no space before it stays.
			int hash = line.IndexOf(" #");
			line = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
			if (line == "" || line.StartsWith("#"))
				return;
			Console.WriteLine("> " + line);
			// Splitting into at most 3 parts keeps the spaces in typed text: "type StatusInput
			// hello world" gives arg "StatusInput" and rest "hello world". name is everything
			// after the command.
			string[] p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string arg = p.Length > 1 ? p[1] : null, rest = p.Length > 2 ? p[2] : null, name = line.Substring(p[0].Length).Trim();
			switch (p[0]) {
				case "wait":
					// Seconds convert at 60 frames each: "wait 0.5" runs 30 frames; a missing arg
					// makes float.Parse throw, and Do catches it.
					int frames = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60);
					for (int i = 0; i < frames; i++)
						EngineHost.Frame();
					break;
				case "click":
					bool found = false;
					foreach (GameObject g in Find(name)) {
						found = true;
						// It stops at the first match that takes the click; if none does, it
						// reports which case failed.
						if (UICamera.Click(g))
							return;
					}
					Console.WriteLine(found ? name + " takes no click" : "no active " + name);
					break;
				case "swipe":
					Gesture.Swipe(float.Parse(arg, CultureInfo.InvariantCulture));
					break;
				case "type":
					foreach (GameObject g in Find(arg))
						if (g.GetComponent<UIInput>()) {
							// A missing text clears the input to "".
							g.GetComponent<UIInput>().text = rest ?? "";
							return;
						}
					Console.WriteLine("no active input " + arg);
					break;
				case "answer":
					if (NativeDialogs.Instance.Current == null)
						Console.WriteLine("no open dialog");
					else if (!NativeDialogs.Instance.Answer(arg, rest))
						Console.WriteLine("the dialog has no button " + arg);
					break;
				case "show":
					foreach (GameObject g in EngineHost.AllGameObjects)
						if (g.transform.parent == null && g.active)
							Show(g.transform, name == "" ? null : name, 0);
					break;
				default:
					Console.WriteLine("commands: wait S, click NAME, swipe ANGLE, type NAME TEXT, answer BUTTON [TEXT], show [NAME]");
					break;
			}
		}

		// Active objects named NAME, or whose path ends with NAME ("StoreMenu/Back").
		static List<GameObject> Find(string name) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in EngineHost.AllGameObjects)
				if (Active(g.transform) && Matches(g.transform, name))
					l.Add(g);
			return l;
		}

		static bool Active(Transform t) {
			// An object counts as active only if it and every ancestor are active.
			return t == null || t.gameObject.active && Active(t.parent);
		}

		static bool Matches(Transform t, string name) {
			// With no "/", only the object's own name is compared; a null name matches everything.
			if (name == null || !name.Contains("/"))
				return name == null || t.name == name;
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent)
				path = p.name + "/" + path;
			// The full path "UI Root/StoreMenu/Back" matches "StoreMenu/Back", but not
			// "reMenu/Back", because the suffix must begin after a "/".
			return path == name || path.EndsWith("/" + name);
		}

		static void Show(Transform t, string name, int depth) {
			// At depth 0, an object that doesn't match is skipped but its active children are
			// still searched; once one matches, its whole active subtree is printed.
			if (depth == 0 && !Matches(t, name)) {
				foreach (Transform c in t)
					if (c.gameObject.active)
						Show(c, name, 0);
				return;
			}
			GameObject g = t.gameObject;
			Vector3 v = t.position;
			StringBuilder s = new StringBuilder(new string(' ', depth * 2) + g.name + " @" + N(v.x) + "," + N(v.y) + "," + N(v.z));
			UILabel label = g.GetComponent<UILabel>();
			if (label)
				s.Append(" \"" + label.text + "\"");
			UISprite sprite = g.GetComponent<UISprite>();
			if (sprite)
				s.Append(" sprite=" + sprite.spriteName + " a=" + N(sprite.alpha));
			if (sprite is UIFilledSprite)
				s.Append(" fill=" + N(((UIFilledSprite)sprite).fillAmount));
			UIWidget w = g.GetComponent<UIWidget>();
			if (w && !w.enabled)
				s.Append(" hidden");
			UICheckbox cb = g.GetComponent<UICheckbox>();
			if (cb)
				s.Append(cb.isChecked ? " [x]" : " [ ]");
			UIInput input = g.GetComponent<UIInput>();
			if (input)
				s.Append(" input=\"" + input.text + "\"");
			UIButton b = g.GetComponent<UIButton>();
			if (b && !b.isEnabled)
				s.Append(" disabled");
			AudioSource a = g.GetComponent<AudioSource>();
			if (a && a.isPlaying)
				s.Append(" playing=" + a.clip.name);
			Console.WriteLine(s);
			foreach (Transform c in t)
				if (c.gameObject.active)
					Show(c, name, depth + 1);
		}

		static string N(float f) {
			// Up to two decimals with invariant culture: 2.5 prints "2.5" and 1/3 prints "0.33".
			return f.ToString("0.##", CultureInfo.InvariantCulture);
		}
	}
}
