/*
 * Binds a checkbox to the option stored under SettingKey. The stored value is loaded on every
 * enable, and checkbox changes are written back, except for the first OnActivate an instance
 * receives, which is skipped.
 */
using UnityEngine;

public class ToggleOption : MonoBehaviour 
{
	public string SettingKey;
	
	private bool _shouldIgnore=true;
	
	private void OnEnable()
	{
		LoadOption();
	}
	
	private void LoadOption()
	{
		UICheckbox cb=GetComponent<UICheckbox>();
		cb.isChecked=Globals.optionManager.IsOptionEnabled(SettingKey);
	}
	
	private void OnActivate() 
	{
		if (_shouldIgnore)
		{
			_shouldIgnore=false;
			return;
		}
		UICheckbox cb=GetComponent<UICheckbox>();
		Globals.optionManager.SetOptionValue(SettingKey, cb.isChecked);
	}
}
