/*
 * Base type whose subclasses set up a given obstacle object.
 */
using UnityEngine;

public abstract class ObstaclePreparer : MonoBehaviour {

	public abstract void PrepareObstacle(GameObject obstacle);
}
