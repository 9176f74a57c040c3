/*
 * Requests an in-app purchase when this object's 2D collider is clicked, picking the product by
 * inappNumber through the InAppBtn on the "OpenIAB" object; a shared flag blocks repeat requests
 * until Clicked clears it.
 */
using UnityEngine;

public class InAppPurchased : MonoBehaviour {

	public int inappNumber ;
	/// <summary>
	/// Static, so one click on any instance blocks all instances.
	/// </summary>
	static bool clicked = false;
	private Animator anim ;
	public Camera camera ;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {

		if (Utility.isClicked_2D (GetComponent<Collider2D> ())) {
			if (!clicked) {
				clicked = true;
				// Only 2 (premium pack) and 5 (pro) start a purchase; other values do nothing.
				switch (inappNumber) {
				case 0:
					break;
				case 1:
					break;
				case 2:
					GameObject.Find ("OpenIAB").GetComponent<InAppBtn>().PurchaseCall(InAppBtn.SKU_PREMIUM_PACK);
					break;
				case 3:
					break;
				case 4:
					break;
				case 5:
					GameObject.Find ("OpenIAB").GetComponent<InAppBtn>().PurchaseCall(InAppBtn.SKU_BUY_PRO);
					break;
				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Clears the flag, then requests the same product with no click check.
	/// </summary>
	void Clicked(){
		clicked = false;
		switch (inappNumber) {
		case 0:
			break;
		case 1:
			break;
		case 2:
			GameObject.Find ("OpenIAB").GetComponent<InAppBtn>().PurchaseCall(InAppBtn.SKU_PREMIUM_PACK);
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			GameObject.Find ("OpenIAB").GetComponent<InAppBtn>().PurchaseCall(InAppBtn.SKU_BUY_PRO);
			break;
		default:
			break;
		}
	}
}
