using UnityEngine;

namespace Utils
{
	/// <summary>
	/// A layer of a NavHandler's stack: shown while it is on top, hidden while covered or popped.
	/// </summary>
	public class NavLayer : MonoBehaviour
	{
		[SerializeField] NavLayer[] _childLayers;

		/// <summary>
		/// back is false when newly pushed, true when shown again after coming back.
		/// </summary>
		public void OnPush(NavHandler handler, bool back) {
			gameObject.SetActive(true);
		}

		/// <summary>
		/// covered is true when a layer is pushed over this one, false when it is removed.
		/// </summary>
		public void OnPop(bool covered) {
			gameObject.SetActive(false);
		}

		public NavLayer GetChildLayer(int idx) {
			return _childLayers[idx];
		}
	}
}
