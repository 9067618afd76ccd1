using System.IO;
using UnityEngine;

namespace Utils.Core
{
	public static class FileHelper
	{
		public enum EFolder
		{
			PERSISTENT
		}

		/// <summary>
		/// Copies a file from the streaming assets to persistent storage, keeping a copy already
		/// there unless overwrite is set, and returns its path there.
		/// </summary>
		public static string CopyToPersistent(string name, bool overwrite)
		{
			string target = Path.Combine(Application.persistentDataPath, name);
			if (overwrite || !File.Exists(target))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(Path.Combine(Application.streamingAssetsPath, name), target, true);
			}
			return target;
		}

		/// <summary>
		/// The path as the Java side takes it, a file URI.
		/// </summary>
		public static string FilePathPrefix(string path)
		{
			return "file://" + path;
		}

		/// <summary>
		/// Writes the bytes into the folder and returns the file's path.
		/// </summary>
		public static string Write(string name, byte[] bytes, EFolder folder)
		{
			// PERSISTENT is the only folder.
			string path = Path.Combine(Application.persistentDataPath, name);
			File.WriteAllBytes(path, bytes);
			return path;
		}
	}
}
