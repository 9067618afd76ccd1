/*
 * Holds one music track's AudioSource, fetched in Awake, along with the fade state MusicHandler
 * keeps for each track: its own volume level, the running coroutine, that coroutine's callback and
 * the active effect.
 */
using UnityEngine;

namespace Utils.Media
{

	[RequireComponent( typeof( AudioSource ) )]
	public class MediaSource : MonoBehaviour {

		internal AudioSource source { get; set; }
		public float maxVolume { get; set; }
		public float volume {
			get { return source.volume; }
			set { source.volume = value; }
		}
		public bool mute {
			get { return source.mute; }
			set { source.mute = value; }
		}
		public Coroutine coroutine { get; set; }
		/// <summary>
		/// The running fade's onComplete.
		/// </summary>
		public System.Action onComplete { get; set; }

		public MusicHandler.EEffect currentEffect { get; set; }

		void Awake() {
			source = GetComponent< AudioSource >();
		}
	}

}
