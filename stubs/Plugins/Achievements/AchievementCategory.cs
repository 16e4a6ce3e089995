// Stand-in for the achievement plugin's category (here a rank).
public class AchievementCategory {
	public int id;
	public string name;
}
