/*
 * Shows MenuContent through the parent MenuGroup whenever the attached UICheckbox reports checked,
 * except on the very first OnActivate call.
 */
using UnityEngine;

public class MenuGroupAction : MonoBehaviour {

	public MenuGroup ParentGroup;
	public GameObject MenuContent;
	
	private bool _firstRun = false;
	UICheckbox click;
	
	void Awake () {
		click = GetComponent<UICheckbox>();
	}
	
	void OnEnable() {
		OnActivate(click.isChecked);
	}
	
	void OnActivate (bool isActive) {

		if(_firstRun == true && isActive == true) {
			ParentGroup.DisplayMenu(MenuContent);
		}
		_firstRun = true;

	}
}
