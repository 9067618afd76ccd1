/*
 * Sends media requests to an Android plugin object fetched once in the constructor. Picking opens
 * the plugin's gallery with an image or audio MIME filter. Saving encodes the texture to PNG,
 * writes it under the plugin's storage directory, then asks the plugin to rescan that path.
 */
using System.IO;
using System;
using UnityEngine;

namespace Utils.Media.Internal {

    public class MediaAndroid : IMedia
	{
		private AndroidJavaObject _plugin;

		public MediaAndroid( ) {
			_plugin = AndroidNative.Plugin( AndroidNative.PLUGIN_MEDIA );
		}

		public void PickImage() {
			_plugin.Call( "OpenMediaGallery", "image/*" );
		}

		public void PickAudio( ) {
			_plugin.Call( "OpenMediaGallery", "audio/*" );
		}

		public void SaveToGallery( Texture2D picture, string withName = null ) {
			string storageDirectory = _plugin.Call<string>( "GetStorageDirectoryPath" );
            
			if ( !Directory.Exists( storageDirectory ) ) {
				Directory.CreateDirectory( storageDirectory );
			}

			DateTime now = DateTime.Now;
			// Time fields are padded to two digits, so 9:05:07 ends the name in -090507.png. No
			// separator is added between the directory and the name.
			string finalPath = storageDirectory + ( withName ?? String.Format( "Screenshot-{0}-{1}-{2}-{3:00}{4:00}{5:00}.png",
                                   now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second ) );
            
			byte[] pngByteArray = picture.EncodeToPNG();
            
			File.WriteAllBytes( finalPath, pngByteArray );
            
			// refresh plugin
			_plugin.Call( "RefreshMediaGallery", finalPath, "image/*" );

		}

		public void RefreshAndroidGallery( string filename ) {
			_plugin.Call( "RefreshMediaGallery", filename, "image/*" );
		}

	}

}
