/*
 * Sets up AppLovin interstitials. Awake initializes the SDK and routes its callbacks to the object
 * named AppLovin. Start runs only while RemoveAds is 0, which is also what GetInt returns when the
 * key is absent: it sets the SDK key, initializes again and preloads an interstitial.
 */
using UnityEngine;
using System;

public class Lovin : MonoBehaviour
{

	private string sdkKey ;
	public CallType AccountName;

	public enum CallType
	{
        raldevik,
    }
	// Use this for initialization
	void Awake ()
	{
		AppLovin.InitializeSdk ();
		AppLovin.SetUnityAdListener ("AppLovin");
   }

	void Start(){
		if (PlayerPrefs.GetInt("RemoveAds") == 0) {
			if (AccountName == CallType.raldevik) {
				sdkKey = "YOUR_APPLOVIN_SDK_KEY";
			}
			AppLovin.SetSdkKey (sdkKey);
			AppLovin.InitializeSdk ();
			AppLovin.PreloadInterstitial ();
			Debug.Log ("lovin on ha bro");
		}
	}
	void OnGUI ()
	{
	}
	// Update is called once per frame
	void Update ()
	{
	}

	void onAppLovinEventReceived (string ev)
	{
		Debug.Log ("AppLovin Event Recieved : " + ev);
		if (ev.Contains ("DISPLAYEDINTER")) {
		} else if (ev.Contains ("HIDDENINTER")) {
			// Preloading after each hidden interstitial keeps one ready for the next show.
			AppLovin.PreloadInterstitial ();
		} else if (ev.Contains ("LOADEDINTER")) {
			Debug.Log ("AppLovin is loaded");
		} else if (string.Equals (ev, "LOADINTERFAILED")) {
		}
	}

}
