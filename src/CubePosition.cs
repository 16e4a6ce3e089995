using UnityEngine;

/**
 * A class containing all the information about this Cube model in the grid.
 */
public class CubePosition : MonoBehaviour
{
	/**
	 * The two CubePositions that are on directly north and south of this class.
	 */
	public CubePosition north;
	public CubePosition south;
	/**
	 * The two CubePositions that are on directly east and west of this class.
	 */
	public CubePosition west;
	public CubePosition east;
	/**
	 * The four corner positions of this class.
	 */
	public CubePosition northEast;
	public CubePosition northWest;
	public CubePosition southEast;
	public CubePosition southWest;
	/**
	 * The row and column number that this class is in.
	 */
	public int row;
	public int column;

	/**
	 * Returns if a point in the world is within this CubePosition's collider bounds.
	 * @param point - The point that you'd like to check if it's within this CubePosition.
	 */
	public bool containsPoint(Vector3 point, bool ignoreY = false)
	{
		float yVal = ignoreY ? transform.position.y : point.y; 
		Vector3 pointVal = new Vector3(point.x, yVal, transform.position.z);
		return collider.bounds.Contains(pointVal);
	}

}
