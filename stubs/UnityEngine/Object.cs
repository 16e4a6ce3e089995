// Stand-in for the engine's Object: null-like when destroyed, Instantiate, Destroy, finding objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed, dying;
		[NonSerialized] string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return (o == null || o is Object) && Same(this, o as Object); }

		static bool Same(Object a, Object b) {
			if ((object)a == null) return (object)b == null || b.destroyed;
			if ((object)b == null) return a.destroyed;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) { return Same(a, b); }
		public static bool operator !=(Object a, Object b) { return !Same(a, b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static void Destroy(Object o) { Destroy(o, 0); }
		public static void Destroy(Object o, float delay) {
			if (o) EngineHost.pendingDestroys.Add(new KeyValuePair<Object, double>(o, Time.now + delay));
		}
		public static void DontDestroyOnLoad(Object o) {
			GameObject g = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			if (g) g.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type t) {
			foreach (Object o in Find(t)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type t) {
			List<Object> l = new List<Object>(Find(t));
			return l.ToArray();
		}
		static IEnumerable<Object> Find(Type t) {
			foreach (GameObject g in EngineHost.objects.ToArray()) {
				if (!g || !g.ActiveInHierarchy) continue;
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.comps) if (t.IsInstanceOfType(c)) yield return c;
			}
		}

		public static T Instantiate<T>(T o) where T : Object {
			Component oc = o as Component;
			GameObject src = o as GameObject ?? (oc != null ? oc.gameObject : null);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (src == null) {
				Object a = (Object)RuntimeHelpers.GetUninitializedObject(o.GetType());
				a.id = ++nextId;
				CopyFields(o, a, map, typeof(object));
				a.name = o.name + "(Clone)";
				return (T)a;
			}
			EngineHost.cloning++;
			GameObject copy;
			try {
				copy = CopyTree(src, map);
				foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
					if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, typeof(Component));
			} finally { EngineHost.cloning--; }
			copy.name = src.name + "(Clone)";
			copy.transform.position = src.transform.position;
			copy.transform.rotation = src.transform.rotation;
			if (EngineHost.building == 0) EngineHost.Release(copy);
			return (T)map[o];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			GameObject g = new GameObject(src.name);
			g.tag = src.tag; g.layer = src.layer; g.activeSelf = src.activeSelf;
			map[src] = g; map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.comps)
				if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform t in src.transform.children) CopyTree(t.gameObject, map).transform.parentNoKeep = g.transform;
			return g;
		}

		// Copies fields as the engine's serialisation does: object references inside the copied tree point at the copies,
		// lists, arrays and [Serializable] classes are copied deeply, delegates and other collections stay the new object's own.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stop) {
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields without [SerializeField] and readonly fields are copied too,
					// whereas Unity's Instantiate carries over only fields it serialises: public
					// or [SerializeField] ones that are not readonly.
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					bool skip;
					object v = CopyValue(f.GetValue(src), map, out skip);
					if (!skip) f.SetValue(dst, v);
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map, out bool skip) {
			skip = false;
			if (v == null) return null;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Delegate) { skip = true; return null; }
			if (v is Array) {
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, out skip), i);
				skip = false;
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, out skip));
				skip = false;
				return n;
			}
			if (t.IsValueType) return v;
			if (v is IEnumerable) { skip = true; return null; }
			// The clone shares the same instance of a non-[Serializable] class here, whereas Unity
			// does not serialise such a field, so its value is not copied across.
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
			if (map.TryGetValue(v, out m)) return m;
			object c = RuntimeHelpers.GetUninitializedObject(t);
			map[v] = c;
			CopyFields(v, c, map, typeof(object));
			return c;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute {
		public Type[] types;
		public RequireComponent(Type a) { types = new[] { a }; }
		public RequireComponent(Type a, Type b) { types = new[] { a, b }; }
		public RequireComponent(Type a, Type b, Type c) { types = new[] { a, b, c }; }
	}
}
