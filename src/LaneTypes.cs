/// <summary>
/// Sky grid columns; the middle one is the origin column.
/// </summary>
public enum LaneTypes
{
	LEFT,
	MIDDLE,
	RIGHT
}
