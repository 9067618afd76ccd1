/*
 * Offers full-screen video through a shared interface. The stub base only logs and returns false,
 * zero or an empty size, and iOS inherits it unchanged. Android passes the URL through
 * FileHelper.CopyToPersistent and plays the returned path with hidden controls.
 */
using UnityEngine;
using Utils.Core;

namespace Utils.Media
{


    public class AndroidVideoPlayer : StubVideoPlayer
	{
		public override bool PlayFullScreen( string url ) {
			string assetPath = FileHelper.CopyToPersistent( url, false );
			return Handheld.PlayFullScreenMovie( assetPath, Color.black, FullScreenMovieControlMode.Hidden );
		}
	}

	class IOSVideoPlayer : StubVideoPlayer {
	}
		
	public class StubVideoPlayer : IVideoPlayer
	{

		public virtual bool PlayFullScreen( string url ) {
			Debug.Log( "Play Video: " + url );
			return false;
		}

		public virtual void Pause() {
			Debug.Log( "Pause Video" );
		}

		public virtual void Resume( ) {
			Debug.Log( "Resume Video" );
		}

		public virtual void Rewind( ) {
			Debug.Log( "Rewing Video" );
		}

		public virtual float Duration( ) {
			return 0f;
		}

		public virtual Vector2 Size( ) {
			return Vector2.zero;
		}
    }
}
