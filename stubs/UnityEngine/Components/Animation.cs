// Stands in for the engine's animation and particle components: which animation was played, whether particles emit.
namespace UnityEngine {
	public class Animation : Behaviour {
		public string lastPlayed;
		public bool Play(string animation) {
			lastPlayed = animation;
			return true;
		}
	}

	public class AnimationClip : Object { }

	public class ParticleEmitter : Component {
		public bool emit = true;
	}
}
