/*
 * Checks internet reachability and reports the result through the static onNetworkAvailability
 * callback. It also passes string results from native mail and gallery calls on to static
 * callbacks. CheckNetwork reports false at once when no suitable network exists; otherwise it
 * starts a ping that Update polls each frame until it finishes or times out. With autoRefresh on,
 * Update starts a new check once pingRefreshRate seconds have passed since the last one. The
 * object survives scene loads.
 */
using System;
using UnityEngine;

namespace Utils
{
	public class UtilsListener : MonoBehaviour
	{
		public bool autoRefresh;

		public float pingRefreshRate = 60f;
		/// <summary>
		/// Time of the last finished check. It starts at 0, so the first automatic check runs once
		/// Time.time passes pingRefreshRate.
		/// </summary>
		private float pingRefresh;

		public float pingTimeout = 5f;
		/// <summary>
		/// -1 means no ping is being timed; Update records the real start on the first frame it
		/// sees a ping.
		/// </summary>
		private float pingStartTime = -1f;

		private static Ping ping;
		private bool stopCheck;
		/// <summary>
		/// Invoked without a null check in CheckNetwork and Update, so it must have a handler
		/// before any check runs.
		/// </summary>
		public static Action<bool> onNetworkAvailability;
		/// <summary>The address CheckNetwork pings.</summary>
		public static string pingAddress = "8.8.8.8";

		// Only used in Android
		public static Action<string> onMailCompleted;
		public static Action<string> onOpenGalleryCompleted;
		public static Action<string> onSaveGalleryCompleted;

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public static void CheckNetwork(bool allowCarrierDataNetwork = true)
		{
			if (ping != null)
			{
				// Only one ping runs at a time; a call made while one is pending is dropped and
				// gets no callback.
				return;
			}

			bool networkAvailable;
			switch (Application.internetReachability)
			{
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					// Mobile data counts as available only when the caller allows it.
					networkAvailable = allowCarrierDataNetwork;
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					networkAvailable = true;
					break;
				default:
					networkAvailable = false;
					break;
			}
			if (networkAvailable == false)
			{
				UtilsListener.onNetworkAvailability(false);
				return;
			};
			ping = new Ping(pingAddress);
		}

		protected virtual void Update()
		{
			if (ping != null)
			{
				stopCheck = true;
				if (pingStartTime == -1f)
				{
					pingStartTime = Time.time;
				}
				if (ping.isDone)
				{
					UtilsListener.onNetworkAvailability(true);
				}
				else
				{
					// With pingTimeout at 5, a ping first seen at 12.0 s is still awaited at 16.9
					// s and is reported as false from 17.0 s.
					if (Time.time - pingStartTime < pingTimeout)
					{
						stopCheck = false;
					}
					else
					{
						UtilsListener.onNetworkAvailability(false);
					}
				}
				// Cleared only while still waiting. Once a result is reported, the ping is
				// released and the refresh interval restarts from now.
				if (stopCheck == true)
				{
					pingStartTime = -1f;
					ping = null;
					pingRefresh = Time.time;
				}
			}
			else if (this.autoRefresh && Time.time - pingRefresh > pingRefreshRate)
			{
				// Restarts the interval here too, as an unreachable network makes no ping.
				pingRefresh = Time.time;
				CheckNetwork(true);
			}
		}
		/// <summary>Resultado del envio de mail desde android</summary>
		public void OnMailCompleted(string reqCode)
		{
			// Each of these handlers logs, then passes its string on unchanged to its static
			// callback, but only when one is set.
			Debug.Log("OnMailCompleted");

			if (onMailCompleted != null)
			{
				onMailCompleted(reqCode);
			}
		}

		/// <summary>Resultado de la carga de una foto desde android</summary>
		public void OnLoadImageCompleted(string pth)
		{
			Debug.Log("OnLoadImageCompleted");

			if (onOpenGalleryCompleted != null)
			{
				onOpenGalleryCompleted(pth);
			}
		}

		public void OnSaveImageCompleted(string path)
		{
			Debug.Log("OnSaveImageCompleted");

			if (onSaveGalleryCompleted != null)
			{
				onSaveGalleryCompleted(path);
			}
		}
	}
}
