// Stand-in for Coffee.UIExtensions (UIEffect's Unmask): a plain component; nothing is masked.
using UnityEngine;

namespace Coffee.UIExtensions {
	public class Unmask : MonoBehaviour { }
}
