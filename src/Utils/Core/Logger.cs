/*
 * Forwards error messages to the engine's Debug.LogError.
 */
using UnityEngine;

namespace Utils.Core
{
	public class Logger : SingletonObject<Logger>
	{
		public void LogError(string message)
		{
			Debug.LogError(message);
		}
	}
}
