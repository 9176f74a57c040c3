/*
 * Shows the rewardedVideo ad only when Unity Ads reports it ready; Awake stores the last-awoken
 * instance in a static field.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour {

	public static AdsManager Instance;

	void Awake () {
		Instance = this;
	}

	public void ShowRewardedAd () {
		if (Advertisement.IsReady ("rewardedVideo")) {
			Advertisement.Show ("rewardedVideo");
		}
	}
}
