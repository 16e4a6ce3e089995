using UnityEngine;

/// <summary>
/// Carries the chopper. While following it stays with the car; otherwise it flies along the flight
/// path of the segment below it at the car's target speed. It keeps the road below it from a
/// downward raycast every raycastDelay seconds (0: every step).
/// </summary>
public class SplineShuttle : MonoBehaviour
{
	public float raycastDelay = 0.25f;
	public RaycastHit hitGround;
	public Vector3 roadContactPos;

	private bool isFollowing = true;
	private float raycastTime;

	public void SetIsFollowing(bool state)
	{
		isFollowing = state;
	}

	void FixedUpdate()
	{
		PlayerStateRedux playerState = Globals.playerStateRedux;
		if (!playerState || !playerState.groundVehicleMotor)
			return;

		Vector3 pos = transform.position;
		if (isFollowing)
		{
			pos = playerState.groundVehicle.transform.position;
		}
		else
		{
			pos.z += playerState.groundVehicleMotor.TargetSpeed * Time.fixedDeltaTime;
			LevelSegment segment = Globals.levelManager ? Globals.levelManager.SegmentAt(pos.z) : null;
			if (segment && segment.flightPath)
			{
				// Eases onto the path, so the climb after take-off is gradual.
				Vector3 onPath = segment.flightPath.PointAtZ(pos.z);
				float k = Time.fixedDeltaTime * 2;
				pos.x = Mathf.Lerp(pos.x, onPath.x, k);
				pos.y = Mathf.Lerp(pos.y, onPath.y, k);
			}
		}
		transform.position = pos;

		if (Time.time >= raycastTime + raycastDelay)
		{
			raycastTime = Time.time;
			RaycastHit hit;
			if (Physics.Raycast(pos + Vector3.up * 5, Vector3.down, out hit, Mathf.Infinity, playerState.groundMask))
			{
				hitGround = hit;
				roadContactPos = hit.point;
			}
		}
	}
}
