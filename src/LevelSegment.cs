using UnityEngine;

/// <summary>
/// One piece of the endless level, laid from its origin along +z for length units. Its
/// level_component trigger child tells the cameras and vehicles which segment they are in.
/// </summary>
public class LevelSegment : MonoBehaviour, ISpawnable
{
	public GridGenerator groundGrid;
	public GridGenerator skyGrid;
	public BezierPath flightPath;
	public float length = 200;

	/// <summary>
	/// Called by LevelManager once the segment is in place: its spawnable parts start again and
	/// the collectibles are laid out where the segment now is.
	/// </summary>
	public void OnSpawned()
	{
		if (flightPath)
			flightPath.Refresh();
		foreach (MonoBehaviour part in GetComponentsInChildren<MonoBehaviour>())
			if (part != this && part is ISpawnable)
				((ISpawnable)part).OnSpawned();
		foreach (BezierCollectionRedux collection in GetComponentsInChildren<BezierCollectionRedux>())
			collection.LayoutCollectibles();
		foreach (RaycastCollectionRedux collection in GetComponentsInChildren<RaycastCollectionRedux>())
			collection.LayoutCollectibles();
	}

	public void OnDespawned()
	{
		foreach (MonoBehaviour part in GetComponentsInChildren<MonoBehaviour>())
			if (part != this && part is ISpawnable)
				((ISpawnable)part).OnDespawned();
	}

	/// <summary>
	/// A point of the flight path; its bezier runs to the next point.
	/// </summary>
	[System.Serializable]
	public class BezierWaypoint
	{
		public Transform point;
		public Bezier bezier;
	}
}
