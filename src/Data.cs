/*
 * Keeps the coin total and the premium flag in PlayerPrefs and saves after each change.
 */
using UnityEngine;

public class Data {

	public static void CoinsAddition (int coins) {
		PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + coins);
		PlayerPrefs.Save ();
	}

	public static void PremiumPurchased () {
		PlayerPrefs.SetInt ("PremiumPack", 1);
		PlayerPrefs.Save ();
	}
}
