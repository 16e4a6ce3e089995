// Stand-in for the achievement plugin's manager: definitions from Resources, completion state, events.
// Data (Resources "Missions", JSON): {"categories":[{"id":1,"name":"...","missions":[{"name","title",
// "description","incompleteDescription","conditionFloatValue","conditionIntValue"}, ...]}, ...]};
// name is unique, the conditions are optional numbers (0), each mission's categoryId is its category's id.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Achievement {
	public class AchievementState {
		public bool completed;
	}

	public class AchievementManager : MonoBehaviour {
		static AchievementManager _instance;

		public List<AchievementDefinition> Definitions = new List<AchievementDefinition>();
		List<AchievementCategory> categories = new List<AchievementCategory>();
		Dictionary<string, AchievementState> states = new Dictionary<string, AchievementState>();

		public event Action<AchievementDefinition> onComplete;
		public event Action<AchievementDefinition, float, float> onFloatProgress;
		public event Action<AchievementDefinition, int, int> onIntProgress;

		public static AchievementManager Instance {
			get {
				if (!_instance) {
					GameObject go = new GameObject("AchievementManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<AchievementManager>();
					_instance.Load();
				}
				return _instance;
			}
		}

		void Load() {
			JsonData cats = JsonMapper.ToObject(((TextAsset)Resources.Load("Missions")).text)["categories"];
			for (int i = 0; i < cats.Count; i++) {
				AchievementCategory cat = new AchievementCategory { id = (int)cats[i]["id"], name = (string)cats[i]["name"] };
				categories.Add(cat);
				JsonData missions = cats[i]["missions"];
				for (int j = 0; j < missions.Count; j++) {
					JsonData m = missions[j];
					AchievementDefinition def = new AchievementDefinition {
						name = (string)m["name"], title = (string)m["title"], description = (string)m["description"],
						incompleteDescription = (string)m["incompleteDescription"], categoryId = cat.id,
						conditionFloatValue = (float)Number(m, "conditionFloatValue"), conditionIntValue = (int)Number(m, "conditionIntValue")
					};
					Definitions.Add(def);
					states[def.name] = new AchievementState();
				}
			}
		}

		static double Number(JsonData m, string key) {
			if (!m.ContainsKey(key))
				return 0;
			JsonData v = m[key];
			return v.IsDouble ? (double)v : v.IsLong ? (long)v : (int)v;
		}

		public AchievementCategory getCategoryById(int id) {
			return categories.Find(c => c.id == id);
		}

		public AchievementState GetAchievementState(string name) {
			AchievementState state;
			return states.TryGetValue(name, out state) ? state : new AchievementState();
		}

		public void MarkCompleted(string name) {
			if (states.ContainsKey(name))
				states[name].completed = true;
		}

		internal void Report(string name, double value, bool isInt) {
			AchievementDefinition def = Definitions.Find(d => d.name == name);
			if (def == null)
				return;
			bool met;
			if (isInt) {
				if (onIntProgress != null)
					onIntProgress(def, (int)value, def.conditionIntValue);
				met = value >= def.conditionIntValue;
			}
			else {
				if (onFloatProgress != null)
					onFloatProgress(def, (float)value, def.conditionFloatValue);
				met = value >= def.conditionFloatValue;
			}
			if (met && !states[name].completed) {
				states[name].completed = true;
				if (onComplete != null)
					onComplete(def);
			}
		}
	}
}
