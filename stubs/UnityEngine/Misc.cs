// Stand-in for the engine's small services: PlayerPrefs, Debug, Gizmos, Screen, SystemInfo, Input, Resources, enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string path;
		static readonly SortedDictionary<string, object> data = new SortedDictionary<string, object>(StringComparer.Ordinal);

		// One line a key: type letter (i, f, s), key and value, tab-separated, with \\, \t and \n escaped.
		internal static void Load(string file) {
			path = file;
			data.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") data[k] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") data[k] = float.Parse(v, CultureInfo.InvariantCulture);
				else data[k] = v;
			}
		}
		public static void Save() {
			if (path == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in data) {
				string t = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(path, sb.ToString());
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c); } else sb.Append(c);
			}
			return sb.ToString();
		}

		static T Get<T>(string key, T d) { object v; return data.TryGetValue(key, out v) && v is T ? (T)v : d; }
		/// <summary>
		/// Every set writes the whole file at once, whereas Unity keeps changes in memory until
		/// Save is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { data[key] = v; Save(); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return data.ContainsKey(key); }
		public static void DeleteAll() { data.Clear(); Save(); }
	}

	public static class Debug {
		public static void Log(object message) { EngineHost.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception e) { LogError(e); }
		/// <summary>
		/// Both DrawRay overloads and the Gizmos draw calls do nothing in this stub, whereas Unity
		/// draws them in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public struct Resolution {
		public int width, height;
	}
	public static class Screen {
		public static int width { get { return EngineHost.ScreenWidth; } }
		public static int height { get { return EngineHost.ScreenHeight; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}
	public static class SystemInfo {
		public static string deviceModel { get { return EngineHost.DeviceModel; } }
	}
	public static class Input {
		/// <summary>
		/// Every axis reads 0 here, whereas Unity reports the configured input's current value.
		/// </summary>
		public static float GetAxis(string axisName) { return 0; }
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
	}
	public static class Resources {
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type) {
			Object a;
			if (EngineHost.assets.TryGetValue(path, out a)) {
				if (type.IsInstanceOfType(a)) return a;
				GameObject g = a as GameObject;
				return g != null && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
			}
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			foreach (string ext in new[] { ".json", ".txt" }) {
				string f = Path.Combine(dir, path + ext);
				if (File.Exists(f)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown
	}
}
