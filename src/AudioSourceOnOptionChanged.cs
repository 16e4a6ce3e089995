/*
 * Plays or stops the required AudioSource to follow one on/off option, first from PlayerPrefs,
 * then from OptionManager change events.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceOnOptionChanged : MonoBehaviour {

	public string key = "setting_sound";

	void OnEnable () {
		OptionManager.OnOptionChanged += OnOptionChanged;
	}

	void OnDisable () {
		OptionManager.OnOptionChanged -= OnOptionChanged;
	}

	void Start () {
		// A missing key reads as 0, leaving the sound stopped.
		DoStopOrPlay(PlayerPrefs.GetInt(key) == 1);
	}

	void OnOptionChanged (string optionKey, bool newValue) {
		if(optionKey == key) {
			DoStopOrPlay(newValue);
		}
	}

	void DoStopOrPlay (bool state) {
		if(!state) {
			audio.Stop();
		}
		else if(audio.isPlaying == false) {
			audio.Play();
		}
	}
}
