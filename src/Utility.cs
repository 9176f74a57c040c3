/*
 * Reports whether a primary-button press this frame lands inside a 2D collider's bounds, ignoring
 * depth.
 */
using UnityEngine;

public class Utility {

	public static bool isClicked_2D (Collider2D col) {
		if (!Input.GetMouseButtonDown (0)) {
			return false;
		}
		Vector3 point = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		point.z = col.bounds.center.z;
		return col.bounds.Contains (point);
	}
}
