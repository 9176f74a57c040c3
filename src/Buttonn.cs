/*
 * Handles the level's UI buttons and intro camera. Start skins g1 with mat[selectedg], and each
 * enable switches startcam off seven seconds later. Pause and resume freeze or restore
 * Time.timeScale while scaling pausepanel to one or zero. Restart loads scene 1 after restoring
 * normal time, and main loads scene 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Buttonn : MonoBehaviour
{
	public GameObject startcam ;
	public GameObject g1;
	public Material[] mat;

	// Use this for initialization
	void Start ()
	{
		// A selectedg value outside 0 to 2 leaves the renderer's material unchanged.
		if (Selectgranny.selectedg == 0) {
			g1.GetComponent <SkinnedMeshRenderer> ().material = mat [0];
		} else if (Selectgranny.selectedg == 1) {
			g1.GetComponent <SkinnedMeshRenderer> ().material = mat [1];
		} else if (Selectgranny.selectedg == 2) {
			g1.GetComponent <SkinnedMeshRenderer> ().material = mat [2];
		}
	}

	void OnEnable(){
		StartCoroutine (wait2 ());
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void pause ()
	{
		Time.timeScale = 0.0f;
		GameObject pausepanel = GameObject.Find ("pausepanel");
		pausepanel.transform.localScale = Vector3.one;

	}

	public void restart ()
	{
		Time.timeScale = 1.0f;
		SceneManager.LoadScene (1);

	}

	IEnumerator wait2 ()
	{

		yield return new WaitForSeconds(7);

		startcam.SetActive (false);

	}

	public void hint(){
		Time.timeScale = 0.0f;
	}

	public void hintback(){
		Time.timeScale = 1.0f;
	}

	public void resume ()
	{
		Time.timeScale = 1.0f;
		GameObject pausepanel = GameObject.Find ("pausepanel");
		pausepanel.transform.localScale = Vector3.zero;
	}

	public void main ()
	{
		SceneManager.LoadScene (0);
	}
}
