using UnityEngine;

namespace Utils
{
	/// <summary>
	/// Gives the Java side of the project's Android plugins; there is none on other platforms.
	/// </summary>
	public static class AndroidNative
	{
		public const string PLUGIN_MEDIA = "utils.media.MediaPlugin";
		public const string PLUGIN_SOCIAL = "utils.social.SocialPlugin";

		public static AndroidJavaObject Plugin(string name)
		{
			if (Application.platform != RuntimePlatform.Android)
			{
				return null;
			}
			return new AndroidJavaObject(name);
		}
	}
}
