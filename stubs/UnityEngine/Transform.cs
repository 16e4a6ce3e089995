// Stand-in for the engine's Transform: local pose, hierarchy and world-space conversions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[NonSerialized] Transform par;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return par; } set { Reparent(value, true); } }
		internal Transform parentNoKeep { set { Reparent(value, false); } }
		void Reparent(Transform p, bool keep) {
			if (p == par) return;
			for (Transform q = p; q != null; q = q.par) if (q == this) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (par != null) par.children.Remove(this);
			par = p;
			if (p != null) p.children.Add(this);
			if (keep) {
				position = wp;
				rotation = wr;
				if (p != null) {
					Vector3 s = p.lossyScale;
					ws = new Vector3(s.x != 0 ? ws.x / s.x : ws.x, s.y != 0 ? ws.y / s.y : ws.y, s.z != 0 ? ws.z / s.z : ws.z);
				}
				localScale = ws;
			}
			go.Refresh();
		}
		internal void Unlink() { if (par != null) par.children.Remove(this); par = null; }

		public Transform root { get { return par == null ? this : par.root; } }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform FindChild(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.children) if (c.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Vector3 position {
			get { return par == null ? localPosition : par.TransformPoint(localPosition); }
			set { localPosition = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return par == null ? localRotation : par.rotation * localRotation; }
			set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies local scales down the chain and ignores rotation, while Unity's lossyScale
		/// accounts for rotated parents, so the two differ under a turned, unevenly scaled parent.
		/// </summary>
		public Vector3 lossyScale { get { return par == null ? localScale : Vector3.Scale(par.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return par == null ? v : par.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(localRotation) * ((par == null ? p : par.InverseTransformPoint(p)) - localPosition);
			Vector3 s = localScale;
			return new Vector3(s.x != 0 ? v.x / s.x : v.x, s.y != 0 ? v.y / s.y : v.y, s.z != 0 ? v.z / s.z : v.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void RotateAroundLocal(Vector3 axis, float radians) { localRotation = localRotation * Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis); }
		public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position, Vector3.up); }
	}
}
