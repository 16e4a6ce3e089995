/*
 * Forwards each click to the assigned clickDelegate; with none assigned, the click does nothing.
 */
using UnityEngine;

public class DelegatingButton : MonoBehaviour {

	public delegate void ButtonWasClicked();
	
	public ButtonWasClicked clickDelegate;
	
	void OnClick()
	{
		if(clickDelegate != null)
		{
			clickDelegate();
		}
	}
}
