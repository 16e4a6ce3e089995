// Stands in for the engine's renderers, materials and cameras: the state scripts set and read; nothing is drawn.
using System;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		Material shared;
		[NonSerialized] Material own;
		[NonSerialized] internal bool visible;

		public Renderer() { PhysicsWorld.renderers.Add(this); }

		// Like the engine, the first use gives this renderer its own copy, so copied objects do not share a colour.
		public Material material {
			get {
				if (own == null) shared = own = shared != null ? new Material(shared) : new Material();
				return own;
			}
			set { shared = own = value; }
		}
		// A unit box at the object's pose, scaled by the object's scale.
		public Bounds bounds { get { return PhysicsWorld.Box(transform, Vector3.zero, Vector3.one); } }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object {
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) {
			name = source.name;
			color = source.color;
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, depth;
		public int cullingMask = -1;

		public Camera() { PhysicsWorld.cameras.Add(this); }

		// The first live, enabled camera tagged MainCamera.
		public static Camera main {
			get {
				PhysicsWorld.cameras.RemoveAll(c => c.destroyed);
				foreach (Camera c in PhysicsWorld.cameras) if (c.enabled && c.gameObject.live && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
	}
}
