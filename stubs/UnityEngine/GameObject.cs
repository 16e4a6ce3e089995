// Stand-in for the engine's GameObject, Component and Behaviour: activation, components and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> comps = new List<Component>();
		[NonSerialized] internal bool activeSelf = true, live, held, keep;
		[NonSerialized] Transform tr;
		/// <summary>
		/// Any string is taken as a tag here, whereas Unity throws for a tag that is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, whereas Unity accepts only layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			held = EngineHost.cloning > 0 || EngineHost.building > 0;
			tr = (Transform)Attach(new Transform());
			EngineHost.objects.Add(this);
			Refresh();
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool active { get { return activeSelf; } set { activeSelf = value; Refresh(); } }
		internal bool ActiveInHierarchy { get { return !destroyed && activeSelf && (tr.parent == null || tr.parent.gameObject.ActiveInHierarchy); } }
		public void SetActiveRecursively(bool state) { SetFlags(state); Refresh(); }
		void SetFlags(bool state) {
			activeSelf = state;
			foreach (Transform t in tr.children) t.gameObject.SetFlags(state);
		}
		/// <summary>
		/// An undefined tag just gives false here, unlike Unity, which reports an error for it.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		// Runs Awake/OnEnable or OnDisable when the object's place in the live scene changes.
		internal void Refresh() {
			bool l = !dying && !held && activeSelf && (tr.parent == null || tr.parent.gameObject.live);
			if (l != live) {
				live = l;
				foreach (Component c in comps.ToArray()) {
					if (live != l) break;
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					if (l && !b.awoken) { b.awoken = true; b.Call(MonoBehaviour.AWAKE); }
					b.Sync();
					if (!l) EngineHost.StopCoroutines(b, null);
				}
			}
			foreach (Transform t in tr.children.ToArray()) t.gameObject.Refresh();
		}

		internal Component Attach(Component c) {
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour) EngineHost.behaviours.Add((MonoBehaviour)c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t) {
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type rt in r.types) if (GetComponent(rt) == null) AddComponent(rt);
			Component c = Attach((Component)Activator.CreateInstance(t, true));
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && live) {
				b.awoken = true;
				b.Call(MonoBehaviour.AWAKE);
				b.Sync();
			}
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in comps) if (c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type t) {
			foreach (Component c in comps) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() {
			List<T> l = new List<T>();
			Collect(l, false);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
		void Collect<T>(List<T> l, bool inactive) {
			if (!inactive && !activeSelf) return;
			foreach (Component c in comps) if (c is T) l.Add((T)(object)c);
			foreach (Transform t in tr.children) t.gameObject.Collect(l, inactive);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public void SendMessage(string m) { Send(m, null, false, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string m, object v) { Send(m, v, true, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string m, SendMessageOptions o) { Send(m, null, false, o, false); }
		public void SendMessage(string m, object v, SendMessageOptions o) { Send(m, v, true, o, false); }
		public void BroadcastMessage(string m) { Send(m, null, false, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string m, object v) { Send(m, v, true, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string m, SendMessageOptions o) { Send(m, null, false, o, true); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { Send(m, v, true, o, true); }

		void Send(string m, object v, bool hasArg, SendMessageOptions o, bool deep) {
			if (!Deliver(m, v, hasArg, deep) && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + m + " has no receiver!");
		}
		bool Deliver(string m, object v, bool hasArg, bool deep) {
			if (!ActiveInHierarchy) return false;
			bool any = false;
			foreach (Component c in comps.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed && b.Receive(m, v, hasArg)) any = true;
			}
			if (deep) foreach (Transform t in tr.children.ToArray()) any |= t.gameObject.Deliver(m, v, hasArg, true);
			return any;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.tag == t; }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public Animation animation { get { return go.animation; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string m) { go.SendMessage(m); }
		public void SendMessage(string m, object v) { go.SendMessage(m, v); }
		public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
		public void SendMessage(string m, object v, SendMessageOptions o) { go.SendMessage(m, v, o); }
		public void BroadcastMessage(string m) { go.BroadcastMessage(m); }
		public void BroadcastMessage(string m, object v) { go.BroadcastMessage(m, v); }
		public void BroadcastMessage(string m, SendMessageOptions o) { go.BroadcastMessage(m, o); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { go.BroadcastMessage(m, v, o); }
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { if (isEnabled != value) { isEnabled = value; Sync(); } } }
		internal virtual void Sync() { }
	}
}
