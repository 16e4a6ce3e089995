// Stands in for the UI library's panels and layout (UIRoot, UIPanel, UIPanelAlpha, UIDraggablePanel, UIGrid, UITable).
using UnityEngine;
using System.Collections.Generic;

public class UIRoot : MonoBehaviour
{
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in Object.FindObjectsOfType(typeof(UIRoot)))
		{
			root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIPanel : MonoBehaviour
{
}

// Sets the alpha of every widget under it.
public class UIPanelAlpha : MonoBehaviour
{
	float _alpha = 1f;

	public float alpha
	{
		get { return _alpha; }
		set
		{
			_alpha = value;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
			{
				w.alpha = Mathf.Clamp01(value);
			}
		}
	}
}

// Nothing drags it here; ResetPosition scrolls back to where it started.
public class UIDraggablePanel : MonoBehaviour
{
	Vector3 _home;

	void Start()
	{
		_home = transform.localPosition;
	}

	public void ResetPosition()
	{
		transform.localPosition = _home;
	}
}

// Lays its children out in name order, one row each, cellHeight apart downwards.
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100f;

	public void Reposition()
	{
		List<Transform> rows = new List<Transform>();
		foreach (Transform t in transform)
		{
			rows.Add(t);
		}
		rows.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].localPosition = new Vector3(0f, -i * cellHeight, rows[i].localPosition.z);
		}
	}
}

public class UITable : UIGrid
{
}
