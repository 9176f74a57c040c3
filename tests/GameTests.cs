/*
 * xUnit tests drive the game with Engine.Frame and Engine.Run and check the pause and hint
 * screens, the enemy's patrol, chase, investigate and blind states, rewarded ads and the OpenIAB
 * purchase flow. The ads and billing cases are set up through the stubs' host-side switches.
 * Console output is captured for each test so that log lines can be counted. The tests share
 * static state: PlayerPrefs, Time.timeScale, the stub registries and the console.
 */
using System;
using System.IO;
using System.Linq;
using OnePF;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// xUnit builds a new instance for each test, so every test counts from an empty writer.
	/// </summary>
	readonly StringWriter log = new StringWriter ();
	readonly Scene s = new Scene (1);

	/// <summary>
	/// Console.SetOut is process-wide, so tests running in parallel would write into each other's
	/// logs; the assembly attribute turns parallel runs off.
	/// </summary>
	public GameTests () => Console.SetOut (log);

	/// <summary>
	/// Counts by splitting: a text logged twice gives three pieces, so the result is 2, and a text
	/// never logged gives one piece and 0.
	/// </summary>
	int Logged (string text) => log.ToString ().Split (text).Length - 1;
	static int Pref (string key) => PlayerPrefs.GetInt (key);
	Animator Anim => s.enemy.GetComponent<Animator> ();

	[Fact]
	public void SkinIsTheChosenMaterial () {
		Engine.Frame (0.1f);
		Assert.Same (s.screen.mat[1], s.screen.g1.GetComponent<SkinnedMeshRenderer> ().material);
	}

	[Fact]
	public void IntroCameraGoesOffAfterSevenSecondsOfGameTime () {
		// The pause at 6.5 s freezes game time, so 5 s of paused running leaves the camera on; one
		// more second after resume makes 7.5 s of game time, and the camera goes off.
		Engine.Run (6.5f);
		s.screen.pause ();
		Engine.Run (5);
		Assert.True (s.screen.startcam.activeSelf);
		s.screen.resume ();
		Engine.Run (1);
		Assert.False (s.screen.startcam.activeSelf);
	}

	[Fact]
	public void PauseStopsTimeAndShowsThePanel () {
		Transform panel = GameObject.Find ("pausepanel").transform;
		s.screen.pause ();
		Assert.Equal ((0f, 1f), (Time.timeScale, panel.localScale.x));
		s.screen.resume ();
		Assert.Equal ((1f, 0f), (Time.timeScale, panel.localScale.x));
	}

	[Fact]
	public void HintStopsTime () {
		s.screen.hint ();
		Assert.Equal (0, Time.timeScale);
		s.screen.hintback ();
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void RestartAndMainLoadTheirScenes () {
		s.screen.pause ();
		// Restart is called while paused, so this assertion also shows that it restores timeScale
		// to 1.
		s.screen.restart ();
		Assert.Equal ((1f, 1), (Time.timeScale, SceneManager.lastLoaded));
		s.screen.main ();
		Assert.Equal (0, SceneManager.lastLoaded);
	}

	[Fact]
	public void EnemyPatrolsToAnotherWaypoint () {
		Engine.Run (20);
		Assert.Equal (Camerasight.State.PATROL, s.enemy.state);
		Assert.True (Vector3.Distance (s.enemy.transform.position, new Vector3 (0, 0, -30)) < 27);
	}

	void Catch () {
		Engine.Frame (0.1f);
		// After this second frame, with the player at z 4, the enemy is in CHASE, as the next test
		// checks.
		s.player.transform.position = new Vector3 (0, 0, 4);
		Engine.Frame (0.1f);
	}

	[Fact]
	public void EnemySeesChasesAndCatchesThePlayer () {
		// With this wall at z 5 and the player at z 8, the enemy stays in PATROL; once Catch moves
		// the player to z 4, on the other side of the wall, it chases.
		new GameObject ("wall").AddComponent<Collider> ().transform.position = new Vector3 (0, 0, 5);
		s.player.transform.position = new Vector3 (0, 0, 8);
		Engine.Frame (0.1f);
		Assert.Equal (Camerasight.State.PATROL, s.enemy.state);
		Catch ();
		Assert.Equal (Camerasight.State.CHASE, s.enemy.state);
		// Two seconds after the catch, the fail panel and the hit flag are on; three seconds later
		// the player sits inactive at grannypos, the video offer shows and the enemy investigates.
		Engine.Run (2);
		Assert.True (s.enemy.fail.activeSelf && Anim.GetBool ("hit"));
		Engine.Run (3);
		Assert.Equal (GameObject.Find ("grannypos").transform.position, s.player.transform.position);
		Assert.True (s.enemy.watchvideo.activeSelf);
		Assert.False (s.player.activeSelf);
		Assert.Equal (Camerasight.State.INVESTIGATE, s.enemy.state);
	}

	[Fact]
	public void EnemyChasesTheDistractionUntilItIsGone () {
		Engine.Frame (0.1f);
		// Activating obj starts a chase: within 1 s the enemy is past z 0.5, and within 3 more
		// seconds obj is gone and the enemy investigates.
		s.enemy.obj.SetActive (true);
		Engine.Run (1);
		Assert.Equal (Camerasight.State.CHASE, s.enemy.state);
		Assert.True (s.enemy.transform.position.z > 0.5f);
		Engine.Run (3);
		Assert.False (s.enemy.obj.activeSelf);
		Assert.Equal (Camerasight.State.INVESTIGATE, s.enemy.state);
	}

	[Fact]
	public void EnemyInvestigatesThenPatrols () {
		Engine.Frame (0.1f);
		// Forced into INVESTIGATE, the enemy stays on its spot with invstgat silent for 2.5 s; by
		// 3.5 s it patrols with invstgat playing.
		s.enemy.state = Camerasight.State.INVESTIGATE;
		Vector3 spot = s.enemy.transform.position;
		Engine.Run (2.5f);
		Assert.Equal ((Camerasight.State.INVESTIGATE, spot, false), (s.enemy.state, s.enemy.transform.position, s.enemy.invstgat.isPlaying));
		Engine.Run (1);
		Assert.Equal ((Camerasight.State.PATROL, true), (s.enemy.state, s.enemy.invstgat.isPlaying));
	}

	[Fact]
	public void TorchBlindsTheEnemyForAMinute () {
		// At x 6, one frame is enough to enable the light button.
		s.player.transform.position = new Vector3 (6, 0, 0);
		Engine.Frame (0.1f);
		GameObject light = GameObject.Find ("light");
		Assert.True (light.GetComponent<Image> ().enabled && light.GetComponent<Button> ().enabled);
		s.enemy.Light ();
		Image flash = GameObject.Find ("lightimg").GetComponent<Image> ();
		AudioSource sound = GameObject.Find ("investigate").GetComponent<AudioSource> ();
		Assert.True (Anim.GetBool ("blind") && flash.enabled && s.enemy.ghostcry.isPlaying && !sound.enabled);
		// The flash is off by 2.5 s; after 62.5 s in all, the blind flag clears, the investigate
		// sound is enabled again and the target is the player.
		Engine.Run (2.5f);
		Assert.False (flash.enabled);
		Engine.Run (60);
		Assert.False (Anim.GetBool ("blind"));
		Assert.True (sound.enabled);
		Assert.Same (s.player, s.enemy.target);
	}

	[Fact]
	public void WatchingAVideoBringsThePlayerBack () {
		Catch ();
		Engine.Run (5);
		// Filling the placement makes the stub report the ad as ready and record it in shown when
		// it plays.
		Advertisement.filled.Add ("rewardedVideo");
		s.enemy.Watchvideo ();
		Engine.Run (5);
		Assert.Equal (new[] { "rewardedVideo" }, Advertisement.shown);
		Assert.True (s.player.activeSelf);
		Assert.False (s.enemy.watchvideo.activeSelf || s.enemy.fail.activeSelf || Anim.GetBool ("hit"));
		Assert.Equal (Camerasight.State.PATROL, s.enemy.state);
	}

	[Fact]
	public void WatchingWithNoAdReadyGoesToTheMenu () {
		// Nothing is filled, so the ad is never ready: Show is not called, videonot appears and
		// scene 0 loads.
		s.enemy.Watchvideo ();
		Assert.True (s.enemy.videonot.activeSelf);
		Assert.Equal (0, SceneManager.lastLoaded);
		Assert.Empty (Advertisement.shown);
	}

	[Fact]
	public void StoreRestoresWhatTheAccountOwns () {
		Purchase coins = new Purchase (InAppBtn.SKU_150_COINS);
		// After one frame, premium and RemoveAds are set, the banner is hidden and the coin pack
		// is consumed, yet Coins stays 0.
		OpenIAB.owned.AddRange (new[] { new Purchase (InAppBtn.SKU_PREMIUM_PACK), new Purchase (InAppBtn.SKU_BUY_PRO), coins });
		Engine.Frame (0.1f);
		Assert.Equal ((1, 1, 0), (Pref ("PremiumPack"), Pref ("RemoveAds"), Pref ("Coins")));
		Assert.False (GameObject.Find ("AdMob").GetComponent<GoogleMobileAdsDemoScript> ().bannerShown);
		Assert.DoesNotContain (coins, OpenIAB.owned);
	}

	[Fact]
	public void NothingIsBoughtWithoutBillingSupport () {
		OpenIAB.pays = true;
		s.store.PurchaseCall (InAppBtn.SKU_100_COINS);
		// The first call comes before any frame and buys nothing; with deviceStores empty, init
		// finds no store, so one billingNotSupportedEvent is logged and owned stays empty.
		OpenIAB.deviceStores = new string[0];
		Engine.Frame (0.1f);
		s.store.PurchaseCall (InAppBtn.SKU_100_COINS);
		Assert.Equal (1, Logged ("billingNotSupportedEvent"));
		Assert.Empty (OpenIAB.owned);
	}

	[Fact]
	public void PaidPurchasesCreditTheirPacks () {
		OpenIAB.pays = true;
		Engine.Frame (0.1f);
		foreach (string sku in new[] { InAppBtn.SKU_100_COINS, InAppBtn.SKU_250_COINS, InAppBtn.SKU_PREMIUM_PACK, InAppBtn.SKU_BUY_PRO })
			s.store.PurchaseCall (sku);
		// 100 + 250 gives 350 coins; the two coin packs are consumed, hence two consume events,
		// and premium and pro stay owned.
		Assert.Equal ((350, 1, 1), (Pref ("Coins"), Pref ("PremiumPack"), Pref ("RemoveAds")));
		Assert.Equal (new[] { InAppBtn.SKU_PREMIUM_PACK, InAppBtn.SKU_BUY_PRO }, OpenIAB.owned.Select (p => p.Sku));
		Assert.Equal (2, Logged ("consumePurchaseSucceededEvent"));
	}

	[Fact]
	public void StoreFailuresAreLogged () {
		Engine.Frame (0.1f);
		s.store.PurchaseCall (InAppBtn.SKU_PREMIUM_PACK);
		// Because pays is false, the stub fails the purchase with code 6 and nothing is credited.
		Assert.Equal ((1, 0), (Logged ("purchaseFailedEvent"), Pref ("PremiumPack")));
		OpenIAB.pays = true;
		s.store.PurchaseCall ("buy_sword");
		Assert.Equal (1, Logged ("Unknown SKU: buy_sword"));
		// Purchase does not override Equals, so owned.Remove compares by reference and never finds
		// a freshly built Purchase, and the consume fails.
		OpenIAB.consumeProduct (new Purchase (InAppBtn.SKU_100_COINS));
		Assert.Equal (1, Logged ("consumePurchaseFailedEvent"));
	}

	// Leaves the shared click unheld, as it found it.
	[Fact]
	public void ShopItemBuysOnceUntilClickedAgain () {
		OpenIAB.pays = true;
		Engine.Frame (0.1f);
		// Tapping item 2 twice buys only once, and only the premium pack; a Clicked message buys
		// it again, item 3 buys by neither route, and item 5 sets RemoveAds.
		s.Tap (2);
		s.Tap (2);
		Assert.Equal ((1, 1, 0), (Logged ("purchaseSucceededEvent"), Pref ("PremiumPack"), Pref ("RemoveAds")));
		s.shop[2].gameObject.SendMessage ("Clicked");
		Assert.Equal (2, Logged ("purchaseSucceededEvent"));
		s.Tap (3);
		s.shop[3].gameObject.SendMessage ("Clicked");
		Assert.Equal (2, Logged ("purchaseSucceededEvent"));
		s.Tap (5);
		Assert.Equal (1, Pref ("RemoveAds"));
		s.shop[0].gameObject.SendMessage ("Clicked");
	}

	[Fact]
	public void InterstitialIsPreloadedAgainOnceHidden () {
		Engine.Frame (0.1f);
		// The stub's preload calls the listener back at once, so the load is logged within the
		// same frame; HIDDENINTER leads to a second preload and a second log line.
		Assert.Equal (1, Logged ("AppLovin is loaded"));
		GameObject.Find ("AppLovin").SendMessage ("onAppLovinEventReceived", "HIDDENINTER");
		Assert.Equal (2, Logged ("AppLovin is loaded"));
	}

	[Fact]
	public void NoInterstitialOnceAdsAreRemoved () {
		// Logged matches any line containing AppLovin, so 0 means nothing about AppLovin was
		// logged once RemoveAds was 1 before the first frame.
		PlayerPrefs.SetInt ("RemoveAds", 1);
		Engine.Frame (0.1f);
		Assert.Equal (0, Logged ("AppLovin"));
	}
}
