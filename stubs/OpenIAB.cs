// Stand-in for the OnePF OpenIAB billing plugin: a store that answers unpaid; only a test's own call makes it pay or gives the account an item.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING }
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public class Options {
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames, availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public static class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase {
		public string Sku { get; private set; }
		public Purchase (string sku) { Sku = sku; }
		public override string ToString () => "Purchase " + Sku;
	}

	public class Inventory {
		readonly List<Purchase> purchases;
		public Inventory (List<Purchase> purchases) { this.purchases = purchases; }
		public Purchase GetPurchase (string sku) => purchases.Find (p => p.Sku == sku);
		public override string ToString () => "Inventory of " + purchases.Count;
	}

	public static class OpenIABEventManager {
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<Purchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
	}

	public static class OpenIAB {
		// The host's side: the device's stores, whether the store takes payment, and what the account owns.
		public static string[] deviceStores;
		public static bool pays;
		public static List<Purchase> owned = new List<Purchase> ();

		static OpenIAB () => Reset ();

		public static void Reset () {
			deviceStores = new[] { OpenIAB_Android.STORE_GOOGLE };
			pays = false;
			owned.Clear ();
		}

		/// <summary>
		/// This stub's body is empty, so no mapping is kept, whereas OpenIAB's mapSku registers a
		/// store-specific SKU for a game SKU.
		/// </summary>
		public static void mapSku (string sku, string storeName, string storeSku) { }

		public static void init (Options options) {
			if (Array.Exists (options.availableStoreNames, s => Array.IndexOf (deviceStores, s) >= 0)) OpenIABEventManager.billingSupportedEvent?.Invoke ();
			else OpenIABEventManager.billingNotSupportedEvent?.Invoke ("no billing store on this device");
		}

		public static void queryInventory (string[] skus) => OpenIABEventManager.queryInventorySucceededEvent?.Invoke (new Inventory (new List<Purchase> (owned)));

		/// <summary>
		/// The stub ignores developerPayload, while the real plugin passes it to the store with the
		/// purchase.
		/// </summary>
		public static void purchaseProduct (string sku, string developerPayload) {
			if (!pays) {
				OpenIABEventManager.purchaseFailedEvent?.Invoke (6, "Payment declined: " + sku);
				return;
			}
			Purchase purchase = new Purchase (sku);
			owned.Add (purchase);
			OpenIABEventManager.purchaseSucceededEvent?.Invoke (purchase);
		}

		public static void consumeProduct (Purchase purchase) {
			if (owned.Remove (purchase)) OpenIABEventManager.consumePurchaseSucceededEvent?.Invoke (purchase);
			else OpenIABEventManager.consumePurchaseFailedEvent?.Invoke ("Item not owned: " + purchase.Sku);
		}
	}
}
