/*
 * Exposes one shared MediaAndroid instance through its singleton base, adding no members of its
 * own.
 */
using UnityEngine;
using Utils.Media.Internal;

namespace Utils.Media
{
	public class MediaManager : SingletonInstance<MediaAndroid>
	{	
	}
	
}
