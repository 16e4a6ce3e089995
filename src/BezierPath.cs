using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A segment's flight path. The waypoints are this object's children, in order along +z; each
/// waypoint's bezier runs to the next one and leaves and arrives level.
/// </summary>
public class BezierPath : MonoBehaviour
{
	public List<LevelSegment.BezierWaypoint> points = new List<LevelSegment.BezierWaypoint>();

	/// <summary>
	/// Moves the curves to where the waypoints are now. The Bezier objects are kept once made,
	/// since the collections hold on to them; a copied path makes its own.
	/// </summary>
	public void Refresh()
	{
		if (points == null || points.Count != transform.childCount || (points.Count > 0 && points[0].point.parent != transform))
		{
			points = new List<LevelSegment.BezierWaypoint>();
			foreach (Transform t in transform)
			{
				LevelSegment.BezierWaypoint w = new LevelSegment.BezierWaypoint();
				w.point = t;
				w.bezier = new Bezier(t.position, t.position, t.position, t.position);
				points.Add(w);
			}
		}
		for (int i = 0; i < points.Count - 1; i++)
		{
			Vector3 a = points[i].point.position;
			Vector3 b = points[i + 1].point.position;
			Vector3 handle = Vector3.forward * ((b.z - a.z) / 3);
			Bezier bezier = points[i].bezier;
			bezier.p0 = a;
			bezier.p1 = a + handle;
			bezier.p2 = b - handle;
			bezier.p3 = b;
		}
	}

	/// <summary>
	/// The point of the path at depth z; past either end, the end point moved to z.
	/// </summary>
	public Vector3 PointAtZ(float z)
	{
		Vector3 p = transform.position;
		if (points.Count > 1)
		{
			int i = 0;
			while (i < points.Count - 2 && z > points[i].bezier.p3.z)
				i++;
			Bezier bezier = points[i].bezier;
			float lo = 0;
			float hi = 1;
			for (int k = 0; k < 16; k++)
			{
				float mid = (lo + hi) / 2;
				if (bezier.GetPointAtTime(mid).z < z)
					lo = mid;
				else
					hi = mid;
			}
			p = bezier.GetPointAtTime(hi);
		}
		p.z = z;
		return p;
	}
}
