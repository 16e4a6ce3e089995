// Stand-in for the native dialogs plugin: a dialog is printed and stays open until the host answers it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeDialogs : MonoBehaviour {
	class Dialog {
		public string description;
		public string[] buttons;
		public Action<string, string> callback;
	}

	static NativeDialogs _instance;
	List<Dialog> open = new List<Dialog>();

	public static NativeDialogs Instance {
		get {
			if (!_instance) {
				GameObject go = new GameObject("NativeDialogs");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<NativeDialogs>();
			}
			return _instance;
		}
	}

	// the newest open dialog: "title: text [button|button]", or null
	public string Current {
		get { return open.Count > 0 ? open[open.Count - 1].description : null; }
	}

	public void ShowMessageBox(string title, string text, string[] buttons, Action<string> callback) {
		Show(title, text, buttons, (prompt, button) => callback(button));
	}

	public void ShowPromptMessageBox(string title, string text, string[] buttons, Action<string, string> callback) {
		Show(title + " (prompt)", text, buttons, callback);
	}

	void Show(string title, string text, string[] buttons, Action<string, string> callback) {
		Dialog d = new Dialog { description = title + ": " + text + " [" + string.Join("|", buttons) + "]", buttons = buttons, callback = callback };
		open.Add(d);
		Debug.Log("Dialog: " + d.description);
	}

	// answers the newest dialog; false when none is open or it has no such button
	public bool Answer(string button, string text = null) {
		if (open.Count == 0)
			return false;
		Dialog d = open[open.Count - 1];
		string pressed = Array.Find(d.buttons, b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
		if (pressed == null)
			return false;
		open.Remove(d);
		d.callback(text ?? "", pressed);
		return true;
	}
}
