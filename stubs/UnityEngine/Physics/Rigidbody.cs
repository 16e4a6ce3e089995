// Stands in for the engine's rigid bodies and joints: state that PhysicsWorld moves each fixed step.
using System;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints {
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		[NonSerialized] internal Vector3 accel;

		public Rigidbody() { PhysicsWorld.bodies.Add(this); }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (isKinematic) return;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) accel += force;
			else velocity += force;
		}
	}

	/// <summary>
	/// Empty here: unlike Unity's FixedJoint, it holds no bodies together.
	/// </summary>
	public class FixedJoint : Component {
	}
}
