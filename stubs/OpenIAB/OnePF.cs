// Stand-in for the OpenIAB in-app billing plug-in: no store behind it; every purchase is
// refused (unpaid), and each call is printed.
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, SKIP_VERIFICATION, VERIFY_ONLY_KNOWN }

	public class Options
	{
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public Dictionary<string, string> storeKeys;

		public Options() { storeKeys = new Dictionary<string, string>(); }
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku { get; }

		internal Purchase(string sku) { Sku = sku; }
	}

	public class Inventory
	{
		/// <summary>The stand-in store never holds a purchase.</summary>
		public Purchase GetPurchase(string sku) { return null; }
	}

	public static class OpenIAB
	{
		public static void mapSku(string sku, string storeName, string storeSku)
		{
			Debug.Log("[openiab] mapSku " + sku + " " + storeName + " " + storeSku);
		}

		public static void init(Options options)
		{
			Debug.Log("[openiab] init");
			// Raised synchronously inside init, whereas the real plug-in reports billing support
			// later, once it has reached the store.
			OpenIABEventManager.RaiseBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			Debug.Log("[openiab] queryInventory " + string.Join(",", skus ?? new string[0]) + ": empty");
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory());
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			Debug.Log("[openiab] purchaseProduct " + sku + ": refused, no store");
			OpenIABEventManager.RaisePurchaseFailed("purchase of " + sku + " refused: no store");
		}
	}
}
