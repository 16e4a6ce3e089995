// Stands in for the engine's colliders: boxes and wheels with world-space bounds.
using System;

namespace UnityEngine {
	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		protected Collider() { PhysicsWorld.colliders.Add(this); }

		public abstract Bounds bounds { get; }
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r) return r;
				}
				return null;
			}
		}
		internal bool Usable { get { return enabled && !destroyed && go.live; } }
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return PhysicsWorld.Box(transform, center, size); } }
	}

	// Holds its body up from the bottom of a sphere; grounded when a solid collider lies just under it.
	public class WheelCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, motorTorque, steerAngle;
		[NonSerialized] internal bool grounded;
		[NonSerialized] internal float turns;
		public bool isGrounded { get { return grounded; } }
		public float rpm { get { return turns; } }
		public override Bounds bounds {
			get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * Math.Abs(transform.lossyScale.y))); }
		}
	}
}
