// Stands in for the engine's physics queries and settings: raycasts, sphere overlaps, ignored pairs, layer masks, hits and collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// Like the engine, a ray hits triggers too, but not a collider it starts inside.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
			// The ray meets each collider's axis-aligned world bounds, not its shape as in Unity,
			// so a turned box is hit on its bounding box and the normal is always along an axis.
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			foreach (Collider c in PhysicsWorld.Live(layerMask)) {
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = 0;
				if (!Slab(origin.x, direction.x, lo.x, hi.x, 0, ref near, ref far, ref axis) || !Slab(origin.y, direction.y, lo.y, hi.y, 1, ref near, ref far, ref axis)
					|| !Slab(origin.z, direction.z, lo.z, hi.z, 2, ref near, ref far, ref axis) || near < 0 || near > distance) continue;
				Vector3 n = axis == 0 ? new Vector3(direction.x > 0 ? -1 : 1, 0, 0) : axis == 1 ? new Vector3(0, direction.y > 0 ? -1 : 1, 0) : new Vector3(0, 0, direction.z > 0 ? -1 : 1);
				hitInfo = new RaycastHit { point = origin + direction * near, normal = n, distance = near, collider = c };
				distance = near;
			}
			return hitInfo.collider != null;
		}

		// Narrows the ray's entry and exit distances by one axis' slab of a box; false once they cross.
		static bool Slab(float o, float d, float lo, float hi, int i, ref float near, ref float far, ref int axis) {
			if (Math.Abs(d) < 1e-7f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (t1 > t2) {
				float s = t1;
				t1 = t2;
				t2 = s;
			}
			if (t1 > near) {
				near = t1;
				axis = i;
			}
			if (t2 < far) far = t2;
			return near <= far;
		}

		/// <summary>
		/// Distance is measured to the collider's bounds box, not to its shape as in Unity.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
			List<Collider> l = new List<Collider>();
			foreach (Collider c in PhysicsWorld.Live(layerMask)) {
				Bounds b = c.bounds;
				if ((Vector3.Max(b.min, Vector3.Min(position, b.max)) - position).sqrMagnitude <= radius * radius) l.Add(c);
			}
			return l.ToArray();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			PhysicsWorld.ignoredLayers[layer1, layer2] = PhysicsWorld.ignoredLayers[layer2, layer1] = ignore;
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) {
			if (ignore) PhysicsWorld.ignoredPairs.Add(PhysicsWorld.Key(collider1, collider2));
			else PhysicsWorld.ignoredPairs.Remove(PhysicsWorld.Key(collider1, collider2));
		}
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider ? collider.transform : null; } }
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(EngineHost.layerNames, layerName); }
	}

	// What a collision message carries about the other side.
	public class Collision {
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}
}
