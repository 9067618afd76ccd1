/*
 * Static helpers for Unity objects and strings. They reparent objects with an optional local
 * transform reset, destroy all children, and make rough device checks from screen size and model
 * name. They also hex-encode bytes and UTF-8 text and decode hexadecimal HTML entities. All
 * AddChild overloads funnel into the Transform-to-Transform version.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security;
using UnityEngine.UI;
using System.Linq;
using Utils;
using Utils.Social;

namespace Utils
{
	class Tools
	{
		public Tools()
		{

		}

		public static bool GetActive(Behaviour mb)
		{
			// Unity's implicit bool check makes a null or destroyed component count as inactive.
			return mb && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		public static bool GetActive(GameObject mb)
		{
			return mb && mb.activeInHierarchy;
		}

		public static void AddChild(GameObject _parent, GameObject _child, bool reset = true)
		{
			AddChild(_parent.transform, _child.transform, reset);
		}

		public static void AddChild(Transform _parent, GameObject _child, bool reset = true)
		{
			AddChild(_parent, _child.transform, reset);
		}

		public static void AddChild(GameObject _parent, Transform _child, bool reset = true)
		{
			AddChild(_parent.transform, _child, reset);
		}

		public static void AddChild(Transform _parent, Transform _child, bool reset = true)
		{
			// A null child is ignored, but a null parent throws when its transform is read.
			if (null == _child)
			{
				return;
			}
			_child.SetParent(_parent.transform);
			if (reset == true)
			{
				_child.localPosition = Vector3.zero;
				_child.localRotation = Quaternion.identity;
				_child.localScale = Vector3.one;
			}
		}

		public static void ClearChilds(Transform t)
		{
			// Destroy only takes effect after the current frame, so childCount stays the same
			// during the loop and every index still points at a child.
			for(int i=t.childCount-1;i>=0; --i)
			{
				GameObject.Destroy(t.GetChild(i).gameObject);
			}
		}

		
		private static string StripSpaceForURL(string source)
		{
			return source.Replace(" ", "%20");
		}

		public static bool IsTablet()
		{
			// Converts the screen size to inches by dividing pixels by dots per inch. For example,
			// 1080×1920 at 440 dpi gives a diagonal of about 5.0, which is not a tablet. If
			// Screen.dpi is 0, the division gives infinity and the result is true.
			float screenWidth = Screen.width / Screen.dpi;
			float screenHeight = Screen.height / Screen.dpi;
			float size = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
			return size >= 6 ? true: false;
		}

		public static bool IsAndroid()
		{
			string model = SystemInfo.deviceModel;
			// Any model containing "ip" in any case, such as an iPhone or iPad model, counts as
			// not Android. Every other model counts as Android, whatever its platform.
			int c = model.ToLower().IndexOf("ip");
			return -1 == c;
		}

		public static string HexStringFromBytes(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte item in bytes)
			{
				// Two lowercase digits per byte, so {0x0A, 0xFF} becomes "0aff".
				string hexValue = item.ToString("x2");
				sb.Append(hexValue);
			}
			return sb.ToString();
		}

		public static byte[] BytesFromHexString(string hex)
		{
			// Expects an even number of hex digits, in either case; an odd length or a non-hex
			// pair throws.
			int hexLen = hex.Length;
			byte[] ret = new byte[hexLen / 2];
			for (int i = 0; i < hexLen; i += 2)
			{
				ret[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
			}
			return ret;
		}

		public static string HexEncode(string _original)
		{
			// For example, "hi" gives the UTF-8 bytes 0x68 0x69 and so "6869"; HexDecode turns
			// that back into "hi".
			return HexStringFromBytes(Encoding.UTF8.GetBytes(_original));
		}

		public static string HexDecode(string _hexString)
		{
			return Encoding.UTF8.GetString(BytesFromHexString(_hexString));
		}

		public static string DecodeHtmlChars(string aText)
		{
			// Handles only hexadecimal entities, for example "a&#x41;b" becomes "aAb".
			string[] parts = aText.Split(new string[] { "&#x" }, StringSplitOptions.None);
			for (int i = 1; i < parts.Length; i++)
			{
				int index = parts[i].IndexOf(';');
				if (index < 0)
				{
					// Not an entity: the separator is put back.
					parts[i] = "&#x" + parts[i];
					continue;
				}
				string aCode = parts[i].Substring(0, index);
				try
				{
					int cCode = Convert.ToInt32(aCode, 16);
					// The cast to char is unchecked, so a code above 0xFFFF keeps only its low 16
					// bits.
					parts[i] = (char)cCode + parts[i].Substring(index + 1);
				}
				catch
				{
					// A code that is not valid hex makes Convert throw, and the part is restored
					// unchanged.
					parts[i] = "&#x" + parts[i];
				}
			}
			return string.Join(string.Empty, parts);
		}
	}
}
