/// <summary>
/// Value type for one score row; assignment copies it, and date and mode are strings.
/// </summary>
public struct Score{
	public int position;
	public string pseudoname;
	public int score;
	public string date;
	public string mode;
}
