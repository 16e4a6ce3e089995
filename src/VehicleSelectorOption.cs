/*
 * Marks one vehicle choice and places a lock overlay for it. Setting vehicleIsUnlocked updates the
 * overlay at once, and Start updates it again. When unlocked, the overlay moves to world z 2000;
 * when locked, it moves to z 0.
 */
using UnityEngine;

public class VehicleSelectorOption : MonoBehaviour
{
	public VehicleSelectionManager.VehicleSelectionOption vehicleSelectionType;

	public Transform overlay;

	private bool _vehicleIsUnlocked = true;
	public bool vehicleIsUnlocked
	{
		get
		{
			return _vehicleIsUnlocked;
		}
		set
		{
			_vehicleIsUnlocked = value;
			RefreshOverlay();
		}
	}
	
	private void RefreshOverlay()
	{
		if (_vehicleIsUnlocked)
		{
			Vector3 pos = overlay.position;
			pos.z = 2000;
			overlay.position = pos;
		}
		else
		{
			Vector3 pos = overlay.position;
			pos.z = 0;
			overlay.position = pos;
		}
	}

	// Use this for initialization
	void Start () 
	{
		RefreshOverlay();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
