// Stand-in for the achievement plugin's definition of one achievement (here a mission).
public class AchievementDefinition {
	public string name;
	public string title;
	public string description;
	public string incompleteDescription;
	public float conditionFloatValue;
	public int conditionIntValue;
	public int categoryId;
}
