/*
 * Holds a static selection index that starts at 0 and outlives any single instance.
 */
using UnityEngine;

public class Selectgranny : MonoBehaviour {

	public static int selectedg = 0;
}
