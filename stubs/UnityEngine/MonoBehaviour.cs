// Stand-in for the engine's MonoBehaviour: lifecycle calls, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal const int AWAKE = 0, START = 1, UPDATE = 2, FIXED = 3, LATE = 4, ENABLE = 5, DISABLE = 6, DESTROY = 7;
		static readonly string[] events = { "Awake", "Start", "Update", "FixedUpdate", "LateUpdate", "OnEnable", "OnDisable", "OnDestroy" };
		static readonly Dictionary<Type, MethodInfo[]> eventTable = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<KeyValuePair<Type, string>, List<MethodInfo>> methodTable = new Dictionary<KeyValuePair<Type, string>, List<MethodInfo>>();
		[NonSerialized] internal bool awoken, started, on;
		[NonSerialized] MethodInfo[] table;

		internal bool Has(int k) {
			if (table == null && !eventTable.TryGetValue(GetType(), out table)) {
				table = new MethodInfo[events.Length];
				for (int i = 0; i < events.Length; i++)
					foreach (MethodInfo m in Methods(events[i])) if (m.GetParameters().Length == 0) { table[i] = m; break; }
				eventTable[GetType()] = table;
			}
			return table[k] != null;
		}
		internal void Call(int k) { if (Has(k)) Run(table[k], null); }

		internal override void Sync() {
			bool want = !dying && go.live && enabled && awoken;
			if (want == on) return;
			on = want;
			if (on && !started) EngineHost.starts.Add(this);
			Call(on ? ENABLE : DISABLE);
		}

		List<MethodInfo> Methods(string name) {
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(GetType(), name);
			List<MethodInfo> l;
			if (!methodTable.TryGetValue(key, out l)) {
				l = new List<MethodInfo>();
				for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition) l.Add(m);
				methodTable[key] = l;
			}
			return l;
		}

		// Picks the method a message or a named coroutine calls: one taking the argument, else one taking none.
		MethodInfo Pick(string name, object v, bool hasArg, out object[] args) {
			MethodInfo none = null, other = null;
			foreach (MethodInfo m in Methods(name)) {
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) none = none ?? m;
				else if (p.Length == 1 && hasArg && (v == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(v))) {
					args = new[] { v };
					return m;
				} else other = other ?? m;
			}
			args = null;
			if (none == null && other != null)
				Debug.LogError("Failed to call function " + name + " of class " + GetType().Name + ": it takes " + other.GetParameters().Length + " parameters");
			return none;
		}

		internal bool Receive(string name, object v, bool hasArg) {
			object[] args;
			MethodInfo m = Pick(name, v, hasArg, out args);
			if (m != null) Run(m, args);
			return Methods(name).Count > 0;
		}

		object Run(MethodInfo m, object[] args) {
			try {
				object r = m.Invoke(this, args);
				if (r is IEnumerator) return EngineHost.StartRoutine(this, (IEnumerator)r, m.Name);
				return r;
			} catch (Exception e) {
				Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			object[] args;
			MethodInfo m = Pick(methodName, value, value != null, out args);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Run(m, args) as Coroutine;
		}
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator it;
		internal MonoBehaviour owner;
		internal string name;
		internal bool done;
		internal int kind;
		internal long stamp;
		internal double until;
		internal object wait;
		internal List<Coroutine> waiters = new List<Coroutine>();
	}
}
