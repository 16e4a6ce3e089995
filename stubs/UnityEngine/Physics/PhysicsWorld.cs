// Stands in for the engine's simulation: each fixed step moves rigidbodies, rests them on solid colliders below and
// sends trigger and collision messages for pairs that begin or end touching; each frame end sends OnBecameInvisible.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity's solver, nothing here pushes bodies apart sideways or turns them: a body only
	/// stops falling onto solid tops under its colliders, and angularVelocity has no effect.
	/// </summary>
	internal static class PhysicsWorld {
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<Renderer> renderers = new List<Renderer>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly bool[,] ignoredLayers = new bool[32, 32];
		internal static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
		// How far a surface may sit above a bottom and still carry it, or below a wheel and still ground it.
		const float Skin = 0.1f;

		internal static void Reset() {
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
			ignoredPairs.Clear();
			touching.Clear();
		}

		internal static long Key(Collider a, Collider b) {
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? x << 32 | y : y << 32 | x;
		}

		static bool Dead(Component c) { return c.destroyed || c.gameObject.destroyed; }

		// The world box around a local box of the transform, turned and scaled with it (one walk up the parents).
		internal static Bounds Box(Transform t, Vector3 center, Vector3 size) {
			Quaternion r = Quaternion.identity;
			for (; t != null; t = t.parent) {
				center = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, center);
				size = Vector3.Scale(t.localScale, size);
				r = t.localRotation * r;
			}
			Vector3 a = r * new Vector3(size.x, 0, 0), b = r * new Vector3(0, size.y, 0), c = r * new Vector3(0, 0, size.z);
			return new Bounds(center, new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z)));
		}

		// Enabled colliders of live objects on the mask's layers, wheels left out.
		internal static IEnumerable<Collider> Live(int mask) {
			for (int i = 0; i < colliders.Count; i++) {
				Collider c = colliders[i];
				if (c.Usable && !(c is WheelCollider) && (mask & 1 << c.gameObject.layer) != 0) yield return c;
			}
		}

		static bool Ignored(Collider a, Collider b) {
			return ignoredLayers[a.gameObject.layer, b.gameObject.layer] || ignoredPairs.Count > 0 && ignoredPairs.Contains(Key(a, b));
		}

		internal static void FixedStep(float dt) {
			colliders.RemoveAll(Dead);
			bodies.RemoveAll(Dead);
			List<Collider> live = colliders.FindAll(c => c.Usable);
			int n = live.Count;
			Bounds[] bs = new Bounds[n];
			Rigidbody[] rbs = new Rigidbody[n];
			for (int i = 0; i < n; i++) {
				bs[i] = live[i].bounds;
				rbs[i] = live[i].attachedRigidbody;
			}
			List<int> solid = new List<int>();
			Dictionary<Rigidbody, List<int>> own = new Dictionary<Rigidbody, List<int>>(ReferenceEqualityComparer.Instance);
			for (int i = 0; i < n; i++) {
				if (!live[i].isTrigger) solid.Add(i);
				if (ReferenceEquals(rbs[i], null)) continue;
				if (!own.ContainsKey(rbs[i])) own[rbs[i]] = new List<int>();
				own[rbs[i]].Add(i);
			}
			List<int> none = new List<int>();
			foreach (Rigidbody b in bodies.ToArray())
				if (!Dead(b) && b.gameObject.live) Move(b, dt, live, bs, rbs, own.ContainsKey(b) ? own[b] : none, solid);

			Vector3[] lo = new Vector3[n], hi = new Vector3[n];
			for (int i = 0; i < n; i++) {
				lo[i] = bs[i].min;
				hi[i] = bs[i].max;
			}
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < n; i++) {
				if (ReferenceEquals(rbs[i], null) || live[i] is WheelCollider) continue;
				Vector3 a = lo[i], b = hi[i];
				for (int j = 0; j < n; j++) {
					// Touching is judged on axis-aligned world bounds, so a turned box touches by
					// its larger bounding box, while Unity tests the real shapes.
					if (a.x > hi[j].x || b.x < lo[j].x || a.y > hi[j].y || b.y < lo[j].y || a.z > hi[j].z || b.z < lo[j].z) continue;
					// A kinematic body overlapping a static solid still gets collision messages
					// here, while in Unity that pair sends none.
					if (j == i || live[j] is WheelCollider || ReferenceEquals(rbs[j], rbs[i]) || !ReferenceEquals(rbs[j], null) && j < i) continue;
					if (!Ignored(live[i], live[j])) now[Key(live[i], live[j])] = new[] { live[i], live[j] };
				}
			}
			Dictionary<long, Collider[]> was = touching;
			touching = now;
			foreach (KeyValuePair<long, Collider[]> p in new List<KeyValuePair<long, Collider[]>>(was))
				if (!now.ContainsKey(p.Key) && !Dead(p.Value[0]) && !Dead(p.Value[1])) Send(p.Value[0], p.Value[1], "Exit");
			foreach (KeyValuePair<long, Collider[]> p in new List<KeyValuePair<long, Collider[]>>(now)) {
				if (was.ContainsKey(p.Key)) continue;
				// A handler may already have turned one side off: then the pair has not begun.
				if (p.Value[0].Usable && p.Value[1].Usable) Send(p.Value[0], p.Value[1], "Enter");
				else touching.Remove(p.Key);
			}
		}

		static void Move(Rigidbody b, float dt, List<Collider> live, Bounds[] bs, Rigidbody[] rbs, List<int> own, List<int> solid) {
			if (b.isKinematic) {
				b.velocity = b.angularVelocity = b.accel = Vector3.zero;
				// Its wheels still feel the ground under them, so they read grounded when it starts to move.
				GroundWheels(b, Vector3.zero, live, bs, rbs, own, solid);
				return;
			}
			Vector3 v = b.velocity + b.accel * dt;
			b.accel = Vector3.zero;
			if (b.useGravity) v += Physics.gravity * dt;
			foreach (int i in own) {
				WheelCollider w = live[i] as WheelCollider;
				if (w != null && w.grounded && w.radius > 0)
					v += w.transform.rotation * (Quaternion.Euler(0, w.steerAngle, 0) * Vector3.forward) * (w.motorTorque / w.radius / b.mass * dt);
			}
			v *= Mathf.Clamp01(1 - b.drag * dt);
			if ((b.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if ((b.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if ((b.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			Vector3 d = v * dt;

			// Rest on the highest solid top that was at or just under a bottom and would be passed this step.
			float lift = 0;
			foreach (int i in own) {
				if (live[i].isTrigger) continue;
				Bounds o = bs[i];
				float bottom = o.min.y, to = bottom + d.y;
				Vector3 lo = o.min + d, hi = o.max + d;
				foreach (int j in solid) {
					if (ReferenceEquals(rbs[j], b) || live[j] is WheelCollider) continue;
					Bounds g = bs[j];
					float top = g.max.y;
					if (top > bottom + Skin || top - to <= lift) continue;
					if (lo.x < g.max.x && hi.x > g.min.x && lo.z < g.max.z && hi.z > g.min.z && !Ignored(live[i], live[j])) lift = top - to;
				}
			}
			if (lift > 0) {
				d.y += lift;
				if (v.y < 0) v.y = 0;
			}
			b.velocity = v;
			if (d.x != 0 || d.y != 0 || d.z != 0) {
				b.transform.position += d;
				foreach (int i in own) bs[i].center += d;
			}
			GroundWheels(b, v, live, bs, rbs, own, solid);
		}

		static void GroundWheels(Rigidbody b, Vector3 v, List<Collider> live, Bounds[] bs, Rigidbody[] rbs, List<int> own, List<int> solid) {
			foreach (int i in own) {
				WheelCollider w = live[i] as WheelCollider;
				if (w == null) continue;
				Vector3 c = bs[i].center;
				float bottom = bs[i].min.y;
				w.grounded = false;
				foreach (int j in solid) {
					Bounds g = bs[j];
					if (ReferenceEquals(rbs[j], b) || live[j] is WheelCollider || g.max.y > c.y || g.max.y < bottom - Skin) continue;
					if (c.x >= g.min.x && c.x <= g.max.x && c.z >= g.min.z && c.z <= g.max.z && !Ignored(w, live[j])) {
						w.grounded = true;
						break;
					}
				}
				w.turns = w.radius > 0 ? Vector3.Dot(v, w.transform.forward) / (2 * Mathf.PI * w.radius) * 60 : 0;
			}
		}

		static void Send(Collider a, Collider b, string phase) {
			bool trigger = a.isTrigger || b.isTrigger;
			Deliver(a, b, trigger, phase);
			Deliver(b, a, trigger, phase);
		}

		// To the collider's object and, if elsewhere, to its body's object.
		static void Deliver(Collider self, Collider other, bool trigger, string phase) {
			Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
			object arg = other;
			if (!trigger) arg = new Collision { collider = other, relativeVelocity = (mine ? mine.velocity : Vector3.zero) - (theirs ? theirs.velocity : Vector3.zero) };
			string m = (trigger ? "OnTrigger" : "OnCollision") + phase;
			self.gameObject.SendMessage(m, arg, SendMessageOptions.DontRequireReceiver);
			if (mine && mine.gameObject != self.gameObject) mine.gameObject.SendMessage(m, arg, SendMessageOptions.DontRequireReceiver);
		}

		// A renderer that was seen and is now wholly behind the main camera gets OnBecameInvisible once.
		internal static void FrameEnd() {
			renderers.RemoveAll(Dead);
			Camera cam = Camera.main;
			if (cam == null) return;
			Vector3 p = cam.transform.position, f = cam.transform.forward;
			foreach (Renderer r in renderers.ToArray()) {
				if (Dead(r) || !r.enabled || !r.gameObject.live) continue;
				Bounds b = r.bounds;
				// Only the plane through the camera, facing its forward, is tested, not the view
				// frustum or other cameras as in Unity, and OnBecameVisible is never sent.
				bool seen = Vector3.Dot(b.center - p, f) + Math.Abs(f.x) * b.extents.x + Math.Abs(f.y) * b.extents.y + Math.Abs(f.z) * b.extents.z > 0;
				bool was = r.visible;
				r.visible = seen;
				if (was && !seen) r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
