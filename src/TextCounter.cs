/*
 * Shows the fixed-label length plus the input length out of 140, so 60 + 25 displays "85/140".
 */
using UnityEngine;

public class TextCounter : MonoBehaviour {
	public UILabel FixedTextLabel;
	public UILabel CountDisplayLabel;
	
	void OnInputChanged (UIInput sender) {
		int count = FixedTextLabel.text.Length + sender.text.Length;
		CountDisplayLabel.text = count.ToString() + "/140";
	}
}
