/// <summary>
/// Two-member enum with no explicit values, so FWD is 0 and RWD is 1.
/// </summary>
public enum DriveTrain
{
	FWD,
	RWD
}
