/*
 * A button that asks MenuManager_R to swap panels, or to go back when IsBackButton is set, and
 * does nothing while a swap is still running. Awake sets isAndroid to true, so onAndroidOnly never
 * blocks the click.
 */
using UnityEngine;

public class SwapMenuAction : MonoBehaviour 
{
	public MenuManager_R		manager;
	
	public UIPanel	showTarget;
	public bool		showAsOverlay;
		
	public bool		onAndroidOnly=false;
	
	public UIPanel	hideTarget;
	public bool		IsBackButton;
	
	private bool isAndroid=false;
	
	void Awake() 
	{
		isAndroid=true;
	}
	
	public void OnClick()
	{
		if (onAndroidOnly)
		{
			if (isAndroid)
			{
				DoSwap();	
			}
		}
		else
		{
			DoSwap();
		}
	}
	
	private void DoSwap()
	{
		if (manager.isSwapping)
		{
			return;	
		}
		
		if (IsBackButton)
		{
			manager.GoBack();
		}
		else
		{
			manager.SwapPanels(showTarget, hideTarget, showAsOverlay);
		}
	}
}
