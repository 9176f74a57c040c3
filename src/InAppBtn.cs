/*
 * Connects the game to in-app billing through OpenIAB, limited to the Google store. Start maps
 * each internal SKU to its store SKU and calls init. Enabling subscribes every billing callback
 * and disabling removes them, and Awake keeps the object across scene loads so the handlers stay
 * attached. Once billing is reported supported, PurchaseCall is unlocked and the inventory is
 * queried to restore owned premium and pro items and to consume leftover coin purchases. A
 * successful purchase credits coins through Data and consumes them, or unlocks premium or ad
 * removal. _label only records the latest status text.
 */
using UnityEngine;
using OnePF;

public class InAppBtn : MonoBehaviour {
	const string SKU = "sku";
	public const string SKU_100_COINS = "buy_100_coins_1" ;
	public const string SKU_150_COINS = "buy_150_coins_2";

	public const string SKU_200_COINS = "buy_200_coins_3";
	public const string SKU_250_COINS = "buy_2500_coins_4";

	public const string SKU_PREMIUM_PACK = "thispremium_pack";
	public const string SKU_BUY_PRO = "thisbuy_pro";

	/// <summary>
	/// Set only by the billing supported and not-supported callbacks. Until the first of them
	/// arrives, PurchaseCall ignores every request.
	/// </summary>
	bool _isInitialized = false;
	Inventory _inventory = null;
	string _label = string.Empty;

	void OnEnable(){
		// Listen to all events for illustration purposes
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}

	void OnDisable(){
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	void Awake(){
		DontDestroyOnLoad (gameObject);
	}

	// Use this for initialization
	void Start () {
		OpenIAB.mapSku(SKU_100_COINS, OpenIAB_Android.STORE_GOOGLE, SKU_100_COINS);
		OpenIAB.mapSku(SKU_150_COINS, OpenIAB_Android.STORE_GOOGLE, SKU_150_COINS);
		OpenIAB.mapSku(SKU_200_COINS, OpenIAB_Android.STORE_GOOGLE, SKU_200_COINS);
		// Unlike the other mappings, the store SKU here is a literal rather than the constant, so
		// the store is asked for buy_250_coins_4 while this class keeps matching on the
		// SKU_250_COINS value.
		OpenIAB.mapSku(SKU_250_COINS, OpenIAB_Android.STORE_GOOGLE, "buy_250_coins_4");
		OpenIAB.mapSku(SKU_PREMIUM_PACK, OpenIAB_Android.STORE_GOOGLE, SKU_PREMIUM_PACK);
		OpenIAB.mapSku(SKU_BUY_PRO, OpenIAB_Android.STORE_GOOGLE, SKU_BUY_PRO);

		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		Options options = new Options();
		options.checkInventory = false;
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
		options.availableStoreNames = new string[]{ OpenIAB_Android.STORE_GOOGLE };
		options.storeKeys = new System.Collections.Generic.Dictionary<string, string>{ { OpenIAB_Android.STORE_GOOGLE, key }};
		options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

		OpenIAB.init(options);
	}

	/// <summary>
	/// productType is expected to be one of the SKU constants, and the empty string is sent as the
	/// developer payload. A call made before billing is confirmed, or after it is reported
	/// unsupported, does nothing and gives no feedback.
	/// </summary>
	public void PurchaseCall (string productType)
	{
		if (_isInitialized) {
			OpenIAB.purchaseProduct(productType, string.Empty);
		}
	}

	void billingSupportedEvent() {
		_isInitialized = true;
		Debug.Log("billingSupportedEvent");
		// Querying each time billing becomes available lets premium and ad removal be reapplied
		// from the store's record on every launch.
		OpenIAB.queryInventory(new string[] { SKU_BUY_PRO, SKU_PREMIUM_PACK});
	}
	void billingNotSupportedEvent(string error) {
		_isInitialized = false;
		Debug.Log("billingNotSupportedEvent: " + error);
	}

	void queryInventorySucceededEvent(Inventory inventory) {
		Debug.Log("queryInventorySucceededEvent: " + inventory);
		if (inventory != null) {
			_label = inventory.ToString();
			_inventory = inventory;
			// A non-null purchase means the store reports the premium pack as owned.
			Purchase purchase = inventory.GetPurchase(SKU_PREMIUM_PACK);
			bool isPurchased = (purchase != null);
			Debug.Log("User " + (isPurchased ? "HAS" : "HAS NOT") + " purchased premium pack");
			if (isPurchased) {
				Data.PremiumPurchased();
			}
			else { 

			}

			Purchase proPurchase = inventory.GetPurchase(SKU_BUY_PRO);
			bool proIsPurchased = (proPurchase != null);
			Debug.Log("User " + (proIsPurchased ? "HAS" : "HAS NOT") + " purchased pro");
			if (proIsPurchased) {
				// Saving at once persists ad removal. Lovin.Start reads this key to decide whether
				// to set up ads at all.
				PlayerPrefs.SetInt ("RemoveAds", 1);
				PlayerPrefs.Save ();
				// An object named AdMob carrying GoogleMobileAdsDemoScript must exist in the
				// scene, since Find returns null otherwise and the chained call throws.
				GameObject.Find ("AdMob").GetComponent<GoogleMobileAdsDemoScript> ().HideAd ();
			}



			// Coin packs are consumables. Any still held is consumed so it can be bought again,
			// but its coins are credited only in purchaseSucceededEvent, never here.
			Purchase c1 = inventory.GetPurchase(SKU_100_COINS);
			if (c1 != null) {
				OpenIAB.consumeProduct(c1);
			}

			Purchase c2 = inventory.GetPurchase(SKU_150_COINS);
			if (c2 != null) {
				OpenIAB.consumeProduct(c2);
			}
			Purchase c3 = inventory.GetPurchase(SKU_200_COINS);
			if (c3 != null) {
				OpenIAB.consumeProduct(c3);
			}
			Purchase c4 = inventory.GetPurchase(SKU_250_COINS);
			if (c4 != null) {
				OpenIAB.consumeProduct(c4);
			}
		}
	}

	void queryInventoryFailedEvent(string error) {
		Debug.Log("queryInventoryFailedEvent: " + error);
		_label = error;
	}

	void purchaseSucceededEvent(Purchase purchase) {
		Debug.Log("purchaseSucceededEvent: " + purchase);
		_label = "PURCHASED:" + purchase.ToString();
		
		// Coins are credited before the consume request. For example, buying SKU_150_COINS adds
		// 150 through Data.CoinsAddition and then consumes the purchase. Premium and pro are left
		// unconsumed so the inventory query can restore them later.
		switch (purchase.Sku) {
		case SKU_100_COINS:
			Data.CoinsAddition ( 100 );
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_150_COINS:
			Data.CoinsAddition ( 150 );
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_200_COINS:
			Data.CoinsAddition ( 200 );
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_250_COINS:
			Data.CoinsAddition ( 250 );
			OpenIAB.consumeProduct(purchase);
			break;
		case SKU_PREMIUM_PACK:
			Data.PremiumPurchased ();
			break;
		case SKU_BUY_PRO:
			PlayerPrefs.SetInt ("RemoveAds", 1);
			PlayerPrefs.Save ();
			GameObject.Find ("AdMob").GetComponent<GoogleMobileAdsDemoScript> ().HideAd ();
			break;
		default:
			Debug.LogWarning("Unknown SKU: " + purchase.Sku);
			break;
		}
	}

	/// <summary>
	/// errorCode is ignored, and only the message is logged and stored.
	/// </summary>
	void purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.Log("purchaseFailedEvent: " + errorMessage);
		_label = "Purchase Failed: " + errorMessage;
	}

	void consumePurchaseSucceededEvent(Purchase purchase) {
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		_label = "CONSUMED: " + purchase.ToString();
	}

	void consumePurchaseFailedEvent(string error) {
		Debug.Log("consumePurchaseFailedEvent: " + error);
		_label = "Consume Failed: " + error;
	}
}
