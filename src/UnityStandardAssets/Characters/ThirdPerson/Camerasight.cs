/*
 * Drives an enemy with a per-frame coroutine state machine of patrol, chase and investigate. It
 * moves through a NavMeshAgent whose desired velocity is passed to ThirdPersonCharacter. Each
 * frame Update checks whether the player's collider is inside mycam's view frustum and then casts
 * rays to confirm sight, and an active obj also forces a chase towards it. Catching the player
 * runs a timed fail sequence that offers a rewarded video to continue. Light blinds the enemy for
 * about a minute. Several methods look up scene objects by name, and those objects must exist.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Advertisements;

namespace UnityStandardAssets.Characters.ThirdPerson
{
public class Camerasight : MonoBehaviour
{
	public AudioSource invstgat ;
	public AudioSource ghostcry;

	public GameObject obj ;
	public GameObject obj2 ;
	public GameObject fail;
	public GameObject watchvideo;
	public GameObject videonot;
		public NavMeshAgent agent;
	public ThirdPersonCharacter character;

		public State state;
		private bool alive;

		public GameObject[] waypoints;
		private int waypointind = 0;
		public GameObject target;
		public GameObject player;
		public Collider playercol;
		public Camera mycam;
		private Plane[] planes;
		private Vector3 investigatespot;
		private float timer;

		public float patrolspeed = 0.3f;
		public float chasespeed = 0.6f;
		int a = 30;
		public float investigatewait = 3.0f;


		// Use this for initialization
		void Start ()
		{

			waypoints = GameObject.FindGameObjectsWithTag ("waypoint");
			// The integer Random.Range excludes its upper bound, so the index stays valid. At
			// least one object tagged waypoint must exist, or Patrol indexes an empty array.
			waypointind = UnityEngine.Random.Range (0,waypoints.Length);
			playercol = player.GetComponent<Collider> ();

			// get the components on the object we need ( should not be null due to require component so no need to check )
			agent = GetComponent<NavMeshAgent> ();
			character = GetComponent<ThirdPersonCharacter> ();

			// The agent moves the transform but leaves turning to character.Move.
			agent.updatePosition = true;
			agent.updateRotation = false;

			state = State.PATROL;

			alive = true;

			// alive is never cleared in this class, so the loop runs one state step per frame
			// until the object is disabled or destroyed.
			StartCoroutine ("FSM");
		}

		public void Light(){
			// With target and player both pointing at fail, Chase pursues fail instead of the
			// player. wait restores the real player, found by the name Player, after 2 + 60
			// seconds.
			target = fail;
			player = fail;
			GetComponent<Animator> ().SetBool ("blind", true);
			GameObject inves = GameObject.Find ("investigate");
			inves.GetComponent<AudioSource> ().enabled = false;
			ghostcry.Play();
			GameObject lightt = GameObject.Find ("light");
			GameObject lightimg = GameObject.Find ("lightimg");
			lightimg.GetComponent<Image> ().enabled = true;
			lightt.GetComponent<Image> ().enabled = false;
			lightt.GetComponent<Button> ().enabled = false;
			StartCoroutine (wait ());
		}

		void LateUpdate(){
		}

		IEnumerator FSM ()
		{
			while (alive) {
				switch (state) {
				case State.PATROL:
					Patrol ();
					break;
				case State.CHASE:
					Chase ();
					break;
				case State.INVESTIGATE:
					investigate ();
					break;
				}
				yield return null;
			}
		}

		void Patrol ()
		{
			agent.speed = patrolspeed;
			// The enemy walks to the current waypoint until it is within 2 units, then picks a
			// random next one. Picking the same waypoint again just ends the leg on the next
			// frame.
			if (Vector3.Distance(transform.position,waypoints [waypointind].transform.position)>=2) {
				agent.SetDestination (waypoints [waypointind].transform.position);
				character.Move (agent.desiredVelocity, false, false);
			} else if(Vector3.Distance(transform.position,waypoints [waypointind].transform.position)<=2) {
				waypointind = UnityEngine.Random.Range (0,waypoints.Length);
			}
				else 
			{
				character.Move (Vector3.zero, false, false);
			}
		}

		void Chase ()
		{
			if (target == player) {
				agent.speed = chasespeed;
				character.Move (agent.desiredVelocity, false, false);
				agent.SetDestination (target.transform.position);

				if (player.activeSelf == false) {
					target = null;
					state = State.INVESTIGATE;
				}
				if (player.activeSelf == true) {
					target = player;


					// Within 5 units the catch begins. The hit flag lets only the first frame in
					// range start wait2, while later frames only reassert the flag.
					if (Vector3.Distance (transform.position, target.transform.position) <= 5) {
						target.transform.LookAt (obj2.transform);
						if (!GetComponent<Animator> ().GetBool ("hit"))
							StartCoroutine(wait2 ());
						GetComponent<Animator> ().SetBool ("hit", true);
					}
				}

			}// if player phase is over...chase obj if activeself
			else {
				agent.speed = chasespeed;
				if (obj.activeSelf == true) {
					// Within 6 units a new waitobj starts on every frame until obj is gone, and
					// each one deactivates obj 2 seconds later.
					if (Vector3.Distance (transform.position, obj.transform.position) <= 6) {
						StartCoroutine (waitobj ());
					} else {
						character.Move (agent.desiredVelocity, false, false);
						agent.SetDestination (obj.transform.position);
					}
				} else {
					agent.speed = chasespeed;
					state = State.INVESTIGATE;
				}
			}
		}

		IEnumerator waitobj ()
		{
			yield return new WaitForSeconds(2);
			obj.SetActive (false);
		}

		void investigate ()
		{
			// timer grows only while investigating and resets on the return to patrol. With
			// investigatewait at 3, the enemy stands still for about 3 seconds, then plays
			// invstgat.
			timer += Time.deltaTime;

			agent.SetDestination (transform.position);
			character.Move (Vector3.zero, false, false);
			transform.LookAt (investigatespot);
			if (timer >= investigatewait) {	
					invstgat.Play ();
					state = State.PATROL;
					timer = 0;
			} else {
				
			}
		}

		public void Watchvideo(){
			// Play resumes in the same call that starts the ad. If no ad is ready, videonot is
			// shown and scene 0 loads.
			if (Advertisement.IsReady("rewardedVideo")){
				AdsManager.Instance.ShowRewardedAd();

				player.SetActive (true);
				watchvideo.SetActive (false);
				fail.SetActive (false);
				state = State.PATROL;
			GetComponent<Animator> ().SetBool ("hit", false);
			}else{
				videonot.SetActive (true);
				SceneManager.LoadScene(0);
			}

		}

		IEnumerator wait2 ()
		{
			
			// Timeline after the catch: fail appears at 1.5 s, the player moves to grannypos at
			// 2.5 s, and at 4.5 s the continue offer appears and the player is deactivated. That
			// deactivation sends Chase into INVESTIGATE.
			yield return new WaitForSeconds (1.5f);

			fail.SetActive (true);

			yield return new WaitForSeconds (1f);
			GameObject grannypos = GameObject.Find ("grannypos");
			player.transform.position = grannypos.transform.position;

			yield return new WaitForSeconds (2);

		watchvideo.SetActive (true);
		player.SetActive (false);

		}

		void Update ()
		{
			GameObject torch = GameObject.Find ("torch2");
			// The frustum test is a cheap gate, so the raycasts in Checkforplayer run only when
			// the player could be in view.
			planes = GeometryUtility.CalculateFrustumPlanes (mycam);
			if (GeometryUtility.TestPlanesAABB (planes, playercol.bounds)) {
				Checkforplayer ();
			}
			// An active obj overrides every state on every frame, so patrol and investigate cannot
			// continue while obj exists.
			if (obj.activeSelf == true) {
				agent.SetDestination (obj.transform.position);
				character.Move (agent.desiredVelocity, false, false);

				state = State.CHASE;
			}
			if (player.activeSelf == true) {
				// The light button named light is offered only within 10 units and only while
				// torch2 carries the torch tag.
				if (Vector3.Distance (transform.position, player.transform.position) <= 10 && torch.tag == "torch") {
					GameObject lightt = GameObject.Find ("light");
					lightt.GetComponent<Image> ().enabled = true;
					lightt.GetComponent<Button> ().enabled = true;
				}
			} else {
				
			}
		}

		IEnumerator wait ()
		{
			yield return new WaitForSeconds (2);
			GameObject lightimg = GameObject.Find ("lightimg");
			lightimg.GetComponent<Image> ().enabled = false;
			yield return new WaitForSeconds (60);
			GetComponent<Animator> ().SetBool ("blind", false);
			GameObject inves = GameObject.Find ("investigate");
			inves.GetComponent<AudioSource> ().enabled = true;
			player = GameObject.Find ("Player");
			target = player;
			state = State.PATROL;
		}

		void Checkforplayer ()
		{
			// Three 10-unit rays fan out straight ahead and 45 degrees to each side. A hit counts
			// only when the first collider struck is the player's, so walls block sight.
			Debug.DrawRay (mycam.transform.position, transform.forward * 10, Color.green);
			Debug.DrawRay (mycam.transform.position, (transform.forward + transform.right).normalized * 10, Color.green);
			Debug.DrawRay (mycam.transform.position, (transform.forward - transform.right).normalized * 10, Color.green);
			RaycastHit hit;
			if (Physics.Raycast(mycam.transform.position, transform.forward, out hit, 10) && hit.collider == playercol)
			{
				state = State.CHASE;
				target = player;
			}
			if (Physics.Raycast(mycam.transform.position, (transform.forward + transform.right).normalized, out hit, 10) && hit.collider == playercol)
			{
				state = State.CHASE;
				target = player;
			}
			if (Physics.Raycast(mycam.transform.position, (transform.forward - transform.right).normalized, out hit, 10) && hit.collider == playercol)
			{
				state = State.CHASE;
				target = player;
			}
		}

		public enum State
		{
			PATROL,
			CHASE,
			INVESTIGATE
		}

	}

}
