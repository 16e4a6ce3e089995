using UnityEngine;

/// <summary>
/// content is only stored. AddContent neither parents nor keeps newItem.
/// </summary>
public class ScrollPane : MonoBehaviour {
	//backing widget panel
	public UIPanel content;

	public void AddContent(GameObject newItem)
	{
	}
}
