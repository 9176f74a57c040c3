// Stand-in for the ad SDKs: Unity Ads (Advertisement), AppLovin and Google Mobile Ads' banner script; no ad network is reached.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public static class Advertisement {
		// The host's side: placements the ad network has filled, and the ads shown.
		public static readonly HashSet<string> filled = new HashSet<string> ();
		public static readonly List<string> shown = new List<string> ();
		public static bool IsReady (string placementId) => filled.Contains (placementId);
		public static void Show (string placementId) {
			shown.Add (placementId);
			Debug.Log ("Ad shown: " + placementId);
		}
	}
}

public static class AppLovin {
	static bool initialized;
	static string listener;
	public static void InitializeSdk () => initialized = true;
	public static void SetSdkKey (string key) { }
	public static void SetUnityAdListener (string gameObjectName) => listener = gameObjectName;
	// The SDK messages its listener object by name when the interstitial has loaded.
	public static void PreloadInterstitial () {
		if (initialized && listener != null) GameObject.Find (listener)?.SendMessage ("onAppLovinEventReceived", "LOADEDINTER");
	}
}

public class GoogleMobileAdsDemoScript : MonoBehaviour {
	public bool bannerShown = true;
	public void HideAd () => bannerShown = false;
}
