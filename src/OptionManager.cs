using UnityEngine;

/// <summary>
/// Options are kept in PlayerPrefs as 1 (on) or 0 (off) under their keys.
/// </summary>
public class OptionManager : MonoBehaviour
{
	public delegate void OptionChangedEvent(string optionKey, bool newValue);
	public static event OptionChangedEvent OnOptionChanged;

	private static readonly string[] defaultOn = { "setting_music", "setting_sound", "setting_tutorial" };

	void Awake()
	{
		if (!Globals.optionManager)
			Globals.optionManager = this;
		// First launch: music, sound and the one-time tutorial start enabled.
		foreach (string key in defaultOn)
			if (!PlayerPrefs.HasKey(key))
				PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
	}

	public bool IsOptionEnabled(string optionKey)
	{
		return PlayerPrefs.GetInt(optionKey, 0) == 1;
	}

	public void SetOptionValue(string optionKey, bool newValue)
	{
		PlayerPrefs.SetInt(optionKey, newValue ? 1 : 0);
		PlayerPrefs.Save();
		if (OnOptionChanged != null)
			OnOptionChanged(optionKey, newValue);
	}
}
