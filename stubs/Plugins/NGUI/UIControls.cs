// Stands in for the UI library's controls and touch input (UICamera, UIButton, UIButtonMessage, UICheckbox, UIInput).
using UnityEngine;

public static class UICamera
{
	// The host's tap: false when go is inactive, its button disabled or its collider off.
	public static bool Click(GameObject go)
	{
		if (!go)
		{
			return false;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (!t.gameObject.active)
			{
				return false;
			}
		}
		UIButton btn = go.GetComponent<UIButton>();
		Collider col = go.collider;
		if ((btn && !btn.isEnabled) || (col && !col.enabled))
		{
			return false;
		}
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!string.IsNullOrEmpty(functionName))
		{
			(target ? target : gameObject).SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// A tap toggles it (a checked radio button stays checked); from its Start on, each change sends OnActivate(bool).
public class UICheckbox : MonoBehaviour
{
	public Transform radioButtonRoot;

	bool _checked;
	bool _started;

	public bool isChecked
	{
		get { return _checked; }
		set
		{
			if (value == _checked)
			{
				return;
			}
			_checked = value;
			if (value && radioButtonRoot)
			{
				foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
				{
					if (cb != this && cb.radioButtonRoot == radioButtonRoot)
					{
						cb.isChecked = false;
					}
				}
			}
			if (_started)
			{
				SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Start()
	{
		_started = true;
		SendMessage("OnActivate", _checked, SendMessageOptions.DontRequireReceiver);
	}

	void OnClick()
	{
		if (!(_checked && radioButtonRoot))
		{
			isChecked = !_checked;
		}
	}
}

// A change of text sends OnInputChanged(this) to eventReceiver, or to its own object.
public class UIInput : MonoBehaviour
{
	public GameObject eventReceiver;

	string _text = "";

	public string text
	{
		get { return _text; }
		set
		{
			value = value ?? "";
			if (value == _text)
			{
				return;
			}
			_text = value;
			(eventReceiver ? eventReceiver : gameObject).SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
