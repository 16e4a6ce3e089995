using UnityEngine;

/// <summary>
/// Lane of a traffic car or obstacle on the ground grid, and the far z edge of its collider.
/// </summary>
public class GroundAlignment : MonoBehaviour
{
	public int assignedLane;

	public float zExtent
	{
		get { return collider ? collider.bounds.max.z : transform.position.z; }
	}
}
