/// <summary>
/// Values start at 1, so an uninitialised GameMode (0) matches no member.
/// </summary>
public enum GameMode{
	Normal = 1, Hard = 2
}
