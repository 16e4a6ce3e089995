// Stands in for the engine's audio sources and clips: play state only; no sound is made.
using System;

namespace UnityEngine {
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float started;

		// A clip with a length stops by itself after that many real seconds unless it loops.
		public bool isPlaying { get { return playing && clip && (loop || clip.length <= 0 || Time.realtimeSinceStartup - started < clip.length); } }
		public void Play() {
			playing = true;
			started = Time.realtimeSinceStartup;
		}
		public void Stop() { playing = false; }
	}

	public class AudioClip : Object {
		public float length;
	}
}
