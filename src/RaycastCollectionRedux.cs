using UnityEngine;

/// <summary>
/// Will layout a collection of objects in a specific row on the grid for the ground layer.
/// It uses Raycasting to find the Z-Position of the normal on the ground and adjusts
/// it's position and rotation so that it is sitting directly on, and aligned to the normal
/// of the surface below it.
/// </summary>
public class RaycastCollectionRedux : MonoBehaviour {

	public GridGenerator grid;
	private LevelSegment levelSegment;
	public float layoutHeight = 2.0f;
	public float spacing = 10.0f;
	public bool alignToNormal = true;
	
	/// <summary>
	/// Lays out collectibles in row 0 of the ground grid, one every spacing along z from this
	/// object's z. Each is dropped onto the ground with a downward raycast.
	/// </summary>
	public void LayoutCollectibles()
	{
		GetDependenciesInParent(transform.parent);
		CollectibleRedux[] collectibles = gameObject.GetComponentsInChildren<CollectibleRedux>();
		float currZDepth = transform.position.z;
        // 1<<19 selects only layer 19.
        const int LAYER_MASK = 1<<19;   // only the ground collection layer (19)
		foreach(CollectibleRedux cor in collectibles)
		{
			// ensure the column is between 0 and 3
            // row does not matter because we are accessing the ground, which all exist on 0
            cor.column = Mathf.Clamp(cor.column, 0, 3);
			cor.row = 0;
			CubePosition cp = grid.cubePositionAtRowAndColumn(cor.row, cor.column);
			float xPos = cp.transform.position.x;
			RaycastHit hitInfo;
			Vector3 raycastStartPos = cor.transform.position;
			// The ray starts 500 above the collectible's current height, so ground higher than
			// that is not hit.
			raycastStartPos.y += 500;
            raycastStartPos.z = currZDepth;
			Debug.DrawRay(raycastStartPos, Vector3.down * 1000);
            // On a hit the collectible sits layoutHeight above the hit point and is tilted so its
            // up axis matches the surface normal.
            if (Physics.Raycast(raycastStartPos, Vector3.down, out hitInfo, Mathf.Infinity, LAYER_MASK))
            {
                Vector3 temp = hitInfo.point;
                temp.y += layoutHeight;
                temp.x = xPos;
                cor.transform.position = temp;
                Vector3 normal = hitInfo.normal;
                Quaternion angle = Quaternion.FromToRotation(Vector3.up, normal);
                cor.transform.rotation = angle;
            }
            else
            {
                // On a miss only x and z are set. The height and rotation stay as they were.
                Vector3 temp = cor.transform.position;
                temp.z = currZDepth;
                temp.x = xPos;
                cor.transform.position = temp;
            }

			currZDepth += spacing;
		}
	}

	/// <summary>
	/// Same parent walk as in the flight-path layout. grid stays unchanged if no LevelSegment is
	/// found.
	/// </summary>
	private void GetDependenciesInParent(Transform parent)
	{
		levelSegment = parent.gameObject.GetComponent<LevelSegment>();
		if(levelSegment != null)
		{
			grid = levelSegment.groundGrid;
		}
		else
		{
			if(parent.parent != null)
				GetDependenciesInParent(parent.parent);
		}
	}
}
