using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script will place a collection of child game objects (aka: collectibles)
/// along the bezier path of a segment's Flightpath (spline). The spacing distance
/// of the game objects is determined by spacingDistance.
/// </summary>
public class BezierCollectionRedux : MonoBehaviour
{
	public	BezierPath path;
	public GridGenerator grid;
	public CubePosition originGridPosition;
	public float spacingDistance = 10;
	public float startLineDistance;
	[HideInInspector]
	public List<BezierPoint> distancePoints;
	private LevelSegment levelSegment;
	public bool calculateBezierPathData = true;
	public bool usePositionZforStartDistance = true;
	
	
	/// <summary>
	/// Places each child collectible along the flight path, one every spacingDistance, starting at
	/// startLineDistance. Starting at z 40 with spacing 10 gives 40, 50, 60. Each one is shifted by
	/// the offset from grid cell (1,1) to its own row and column cell.
	/// </summary>
	public void LayoutCollectibles()
	{
		GetDependencies();
		// The flag is cleared after one calculation, so later layouts reuse the sampled path.
		if(calculateBezierPathData) CalculateBezierPathData();
		CollectibleRedux[] collectibles = gameObject.GetComponentsInChildren<CollectibleRedux>();
		if(usePositionZforStartDistance)
			startLineDistance = transform.position.z;
		float currLineDistance = startLineDistance;

		foreach(CollectibleRedux cor in collectibles)
		{
			CubePosition colPos = grid.cubePositionAtRowAndColumn(cor.row, cor.column);
			Vector3 colOffset = colPos.transform.position - originGridPosition.transform.position;
			Vector3 startPos = GetPositionByDistance(currLineDistance);
			cor.transform.position = startPos + colOffset;
			cor.transform.rotation = transform.rotation;
			Vector3 angle = Quaternion.identity.eulerAngles;
			angle.x = 30;
			cor.transform.eulerAngles = angle;
			currLineDistance += spacingDistance;
		}
	}

	/// <summary>
	/// Walks up the parents until one has a LevelSegment. If none is found, the grid, path and
	/// origin set in the inspector stay unchanged.
	/// </summary>
	private void GetDependenciesInParent(Transform parent)
	{
		levelSegment = parent.gameObject.GetComponent<LevelSegment>();
		if(levelSegment != null)
		{
			grid = levelSegment.skyGrid;
			path = levelSegment.flightPath;
			originGridPosition = grid.cubePositionAtRowAndColumn(1, 1);
		}
		else
		{
			if(parent.parent != null)
				GetDependenciesInParent(parent.parent);
		}
	}
	
	private void GetDependencies()
	{
		// The lookup happens only while no LevelSegment has been found yet.
		if(levelSegment == null)
			GetDependenciesInParent(transform.parent);
	}

	//-------------------------------------------
	// Functions that calculate and return the current location
	// based on distance or time traveled
	//-------------------------------------------


	/// <summary>
	/// Calculates the internal distance between each point to ensure that
	/// each point is always the same distance apart, no matter how angled the
	/// path may be.
	/// </summary>
	private void CalculateBezierPathData()
	{
		// Each curve is sampled at t = 0, 0.1 … 1.0. The ten chord lengths approximate its arc
		// length.
		calculateBezierPathData = false;
		var points = path.points;
		
		// create points
		distancePoints = new List<BezierPoint>();
		int i;
		
		for(i = 0; i < points.Count - 1; i++)
		{
			distancePoints.Add( new BezierPoint() );
			int j;
			for(j = 0; j < 10; j++)
			{
				distancePoints[i].bezier = points[i].bezier;
				distancePoints[i].internalDistance[j] = (points[i].bezier.GetPointAtTime((float) j / 10 + .1f) - points[i].bezier.GetPointAtTime((float) j / 10)).magnitude;
				distancePoints[i].distance += distancePoints[i].internalDistance[j];
			}
		}
	}
	
	/// <summary>
	/// Gets the position in the spline based on the t passed in. (time)
	/// </summary>
	/// <returns>The <see cref="UnityEngine.Vector3"/> position based on the time.</returns>
	/// <param name="t">The time in the spline that you'd like to be at.</param>
	public Vector3 GetPositionByT(float t)
	{
		// The integer part of t picks the curve and the fraction is the time along it, so 2.25
		// means curve 2 at 0.25. Values outside the range are clamped to the path ends.
		if(t >= distancePoints.Count)
		{
			return distancePoints[distancePoints.Count - 1].bezier.GetPointAtTime(1);
		}
		if(t <= 0)
		{
			return distancePoints[0].bezier.GetPointAtTime(0);
		}
		int index = (int)t;
		return distancePoints[index].bezier.GetPointAtTime(t - index);
	}
	
	/// <summary>
	/// Gets the position in the spline based on the distance you've specified.
	/// </summary>
	/// <returns>The <see cref="UnityEngine.Vector3"/> position based on the distance.</returns>
	/// <param name="dist">The distance in the spline that you'd like to be at.</param>
	public Vector3 GetPositionByDistance(float dist)
	{
		// Whole curve lengths are subtracted until one is overshot, then the method steps back
		// into that curve and walks its ten segments. With curve lengths 50 and 40, a distance of
		// 65 leaves 15 in curve 1. With 4 per segment that gives time 0.3 + 3/4/10 = 0.375.
		if(dist <= 0)
		{
			return distancePoints[0].bezier.GetPointAtTime(0);
		}
		int i = 0;
		while(dist > 0 && i < distancePoints.Count)
		{
			dist -= distancePoints[i].distance;
			i++;
		}
		// Distances past the end of the path return the last curve's end point.
		if(dist > 0)
		{
			return distancePoints[distancePoints.Count - 1].bezier.GetPointAtTime(1);
		}
		i--;
		dist += distancePoints[i].distance;
		int j = 0;
		
		while(dist > 0)
		{
			dist -= distancePoints[i].internalDistance[j];
			j++;
		}
		j--;
		dist += distancePoints[i].internalDistance[j];
		
		float time = dist / distancePoints[i].internalDistance[j] / 10;
		time += (float)j / 10;
		
		return distancePoints[i].bezier.GetPointAtTime(time);
	}
	//-------------------------------------------
	// Sub-classes
	//-------------------------------------------

	/// <summary>
	/// A class containing information about the distance between the points.
	/// </summary>
	[System.Serializable]
	public class BezierPoint
	{
		/// <summary>
		/// This is the sum of the ten internalDistance entries.
		/// </summary>
		public float distance = 0.0f;
		public Bezier bezier = new Bezier(Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero);
		public float[] internalDistance = new float[10];
	}
}
