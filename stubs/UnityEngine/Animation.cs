// Stand-in for UnityEngine.Animator: no animation runs; the current state plays at speed 1.
namespace UnityEngine {
	public struct AnimatorStateInfo {
		internal AnimatorStateInfo(float speed) { this.speed = speed; }

		public float speed { get; }
	}

	public class Animator : Behaviour {
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(1f); }
	}
}
