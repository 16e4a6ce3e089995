/// <summary>
/// Five kinds with implicit values 0 to 4, with NPC last.
/// </summary>
public enum VehicleTypes
{
	SUV,
	Motorcycle,
	Semi,
	Chopper,
	NPC
}
