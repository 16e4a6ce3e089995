/*
 * Holds only a private HidePanel method, which just writes "HidePanel" to the debug log.
 */
using UnityEngine;

public class MenuTools : MonoBehaviour 
{
	private void HidePanel()
	{
		Debug.Log("HidePanel");	
	}
}
