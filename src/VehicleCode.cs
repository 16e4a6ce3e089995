/// <summary>
/// Read from the "selectedVehicle" pref, so the numbers match VehicleSelectionManager.VehicleSelectionOption.
/// </summary>
public enum VehicleCode
{
	_2012_RIDGELINE = 0,
	_2010_PILOT = 1,
	_2001_RIDGELINE = 2
}
