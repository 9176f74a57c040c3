// Plays the engine's part: builds the game's scene in code, as a scene file would, runs frames and drives every job.
using System;
using OnePF;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Wires up a game scene by hand: named and tagged objects, the components the game's scripts
/// expect, and the references between them.
/// </summary>
public class Scene {
	public Buttonn screen;
	public Camerasight enemy;
	public GameObject player;
	public InAppBtn store;
	public InAppPurchased[] shop = new InAppPurchased[6];

	/// <summary>
	/// Every object stands at height 0 at (x, z); the stub's Find and FindGameObjectsWithTag see
	/// only active objects, so a script reaches anything not handed to it through a field by its
	/// name or tag.
	/// </summary>
	static GameObject Make (string name, float x = 0, float z = 0, string tag = "Untagged") {
		GameObject g = new GameObject (name) { tag = tag };
		g.transform.position = new Vector3 (x, 0, z);
		return g;
	}

	/// <summary>
	/// Inactive from the start, so Find cannot reach these; the jobs reach them through
	/// Camerasight's fields.
	/// </summary>
	static GameObject Hidden (string name, float z = 0) {
		GameObject g = Make (name, 0, z);
		g.SetActive (false);
		return g;
	}

	// A fresh game scene, with the skin chosen on the menu.
	public Scene (int skin) {
		// Engine.Reset switches off and drops every object, empties PlayerPrefs and rewinds time;
		// with the ad lists also cleared, each job starts with nothing left from the one before.
		Engine.Reset ();
		OpenIAB.Reset ();
		Advertisement.filled.Clear ();
		Advertisement.shown.Clear ();
		// Set before any component is added, because AddComponent runs Awake and OnEnable at once.
		Selectgranny.selectedg = skin;
		// Camera.main looks this tag up; Tap measures screen points from this camera at (0, 0,
		// -10).
		Make ("Main Camera", 0, -10, "MainCamera").AddComponent<Camera> ();

		Make ("pausepanel").transform.localScale = Vector3.zero;
		// Buttonn's Awake runs here, before the fields below are set; its Start runs only on the
		// first Engine.Frame, once they are. Camerasight's fields work the same way.
		screen = Make ("Canvas").AddComponent<Buttonn> ();
		screen.startcam = Make ("startcam");
		screen.g1 = Make ("g1", 0, 30);
		screen.g1.AddComponent<SkinnedMeshRenderer> ();
		screen.mat = new[] { new Material ("granny"), new Material ("granny red"), new Material ("granny dark") };

		player = Make ("Player", 20);
		// The stub's Physics.Raycast only hits objects that carry a Collider.
		player.AddComponent<Collider> ();
		Make ("waypoint", 0, 1, "waypoint");
		Make ("waypoint", 0, -30, "waypoint");
		Make ("grannypos", 50, 50);
		Make ("investigate").AddComponent<AudioSource> ();
		GameObject light = Make ("light");
		light.AddComponent<Image> ().enabled = false;
		light.AddComponent<Button> ().enabled = false;
		Make ("lightimg").AddComponent<Image> ().enabled = false;
		Make ("torch2", 3, 3, "torch");

		GameObject granny = Make ("granny");
		granny.AddComponent<NavMeshAgent> ();
		granny.AddComponent<ThirdPersonCharacter> ();
		granny.AddComponent<Animator> ();
		enemy = granny.AddComponent<Camerasight> ();
		enemy.mycam = granny.AddComponent<Camera> ();
		enemy.player = player;
		enemy.invstgat = Make ("invstgat").AddComponent<AudioSource> ();
		enemy.ghostcry = Make ("ghostcry").AddComponent<AudioSource> ();
		enemy.obj = Hidden ("obj", 7);
		enemy.obj2 = Make ("obj2", 0, 5);
		enemy.fail = Hidden ("fail");
		enemy.watchvideo = Hidden ("watchvideo");
		enemy.videonot = Hidden ("videonot");
		Make ("AdsManager").AddComponent<AdsManager> ();

		store = Make ("OpenIAB").AddComponent<InAppBtn> ();
		Make ("AdMob").AddComponent<GoogleMobileAdsDemoScript> ();
		Make ("AppLovin").AddComponent<Lovin> ();
		// Six shop items in a row at z = 100 and x = 0, 2, ... 10, each with a unit Collider2D box
		// and its index as inappNumber.
		for (int i = 0; i < shop.Length; i++) {
			GameObject item = Make ("shop item " + i, i * 2, 100);
			item.AddComponent<Collider2D> ();
			shop[i] = item.AddComponent<InAppPurchased> ();
			shop[i].inappNumber = i;
		}
	}

	// A tap on a shop item's screen point, for one frame.
	public void Tap (int item) {
		// Subtracting the camera's position undoes the stub's ScreenToWorldPoint, which adds it
		// back: item 2 at (4, 0, 100) is pressed at (4, 0, 110) and maps back to (4, 0, 100).
		// Frame clears the press at its end, so it lasts one frame.
		Input.Press (shop[item].transform.position - Camera.main.transform.position);
		Engine.Frame (0.1f);
	}
}

static class Program {
	static Scene s;

	/// <summary>
	/// Each job gets a fresh scene and one frame, so every component's Start has run before the job
	/// acts on it.
	/// </summary>
	static void Job (string title, int skin = 0) {
		Console.WriteLine ("\n== " + title);
		s = new Scene (skin);
		Engine.Frame (0.1f);
	}

	static void Show (string what, params object[] values) => Console.WriteLine ("   " + what + ": " + string.Join (", ", values));

	static void Enemy () => Show ("enemy state, position", s.enemy.state, s.enemy.transform.position);

	static void Main () {
		Job ("skin 2", 2);
		Show ("g1 material", s.screen.g1.GetComponent<SkinnedMeshRenderer> ().material.name);

		Job ("intro camera");
		// The first frame of Job plus 65 steps of 0.1 s put the clock at 6.6 s; the next Run puts
		// it at 7.6 s.
		Engine.Run (6.5f);
		Show ("startcam at 6.5 s", s.screen.startcam.activeSelf);
		Engine.Run (1);
		Show ("startcam at 7.5 s", s.screen.startcam.activeSelf);

		Job ("pause / resume, hint, restart / main menu");
		Transform panel = GameObject.Find ("pausepanel").transform;
		s.screen.pause ();
		Show ("paused: time scale, panel scale", Time.timeScale, panel.localScale);
		s.screen.resume ();
		Show ("resumed", Time.timeScale, panel.localScale);
		s.screen.hint ();
		Show ("hint: time scale", Time.timeScale);
		s.screen.hintback ();
		s.screen.restart ();
		s.screen.main ();

		Job ("patrol");
		Engine.Run (10);
		Enemy ();

		Job ("sight and catch, watch video");
		// Four units in front of granny, who stands at the origin and faces +z by default.
		s.player.transform.position = new Vector3 (0, 0, 4);
		Engine.Run (2);
		Show ("fail shown", s.enemy.fail.activeSelf);
		Engine.Run (6);
		Show ("player position, active; watchvideo shown", s.player.transform.position, s.player.activeSelf, s.enemy.watchvideo.activeSelf);
		// Adds the rewarded placement to the filled list before the call; the next job's new Scene
		// clears that list, so its Watchvideo finds no ad ready.
		Advertisement.filled.Add ("rewardedVideo");
		s.enemy.Watchvideo ();
		Show ("after the video: player active, fail shown", s.player.activeSelf, s.enemy.fail.activeSelf);
		Enemy ();

		Job ("watch video with no ad ready");
		s.enemy.Watchvideo ();
		Show ("videonot shown", s.enemy.videonot.activeSelf);

		Job ("distraction, investigate");
		s.enemy.obj.SetActive (true);
		Engine.Run (4);
		Show ("obj active", s.enemy.obj.activeSelf);
		Enemy ();
		Engine.Run (3);
		Enemy ();
		Show ("invstgat played", s.enemy.invstgat.isPlaying);

		Job ("torch");
		s.player.transform.position = new Vector3 (6, 0, 0);
		Engine.Frame (0.1f);
		Show ("light button on", GameObject.Find ("light").GetComponent<Button> ().enabled);
		s.enemy.Light ();
		Show ("blind, lightimg on", s.enemy.GetComponent<Animator> ().GetBool ("blind"), GameObject.Find ("lightimg").GetComponent<Image> ().enabled);
		Engine.Run (62.5f);
		Show ("62.5 s later: blind, target", s.enemy.GetComponent<Animator> ().GetBool ("blind"), s.enemy.target.name);

		Job ("store set-up, buying (the store answers unpaid), shop buttons");
		s.store.PurchaseCall (InAppBtn.SKU_100_COINS);
		s.Tap (2);
		s.Tap (2);
		// SendMessage calls Clicked by reflection on each behaviour of the item that has such a
		// method and skips the others.
		s.shop[2].gameObject.SendMessage ("Clicked");
		s.shop[5].gameObject.SendMessage ("Clicked");
		// PlayerPrefs.GetInt gives 0 for a key that was never set.
		Show ("coins, premium, RemoveAds", PlayerPrefs.GetInt ("Coins"), PlayerPrefs.GetInt ("PremiumPack"), PlayerPrefs.GetInt ("RemoveAds"));

		Job ("interstitials");
		GameObject.Find ("AppLovin").SendMessage ("onAppLovinEventReceived", "HIDDENINTER");
	}
}
