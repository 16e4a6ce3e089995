using UnityEngine;

/// <summary>
/// Lives on the persistent object; holds the managers every scene looks up.
/// </summary>
public class Globals : MonoBehaviour
{
	public static Globals Instance;
	public static PlayerStateRedux playerStateRedux;
	public static LevelManager levelManager;
	public static MenuManager_R menuManager;
	public static MenuManager_R mainMenuMgr;
	public static OptionManager optionManager;

	public bool isDevBuild;

	void Awake()
	{
		if (Instance)
			return;
		Instance = this;
		optionManager = GetComponent<OptionManager>();
	}

	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 text.
	/// </summary>
	public static string Md5Sum(string text)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(text));
		return System.Convert.ToHexString(hash).ToLower();
	}
}
