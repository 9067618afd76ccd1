/*
 * Implements the media interface with log lines only: no picker opens and nothing is saved.
 */
using UnityEngine;

namespace Utils.Media.Internal
{

    public class MediaNull : IMedia
	{
		public void PickImage() {
			Debug.Log( "Opening Image" );
		}

		public void PickAudio( ) {
			Debug.Log( "Opening Audio" );
		}

		public void SaveToGallery( Texture2D picture, string withName= ""  ) {
			Debug.Log( "Saved To Gallery" );
		}
	}

}
