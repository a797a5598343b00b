// Stand-in for the OpenIAB in-app billing plug-in: its event hub. Only a test's own call to
// CompletePurchaseForTest can raise a successful purchase.
using System;
using OnePF;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("tests")]

public static class OpenIABEventManager
{
	public static event Action billingSupportedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void RaiseQueryInventorySucceeded(Inventory inventory) { queryInventorySucceededEvent?.Invoke(inventory); }
	internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }

	/// <summary>For tests only: the purchase of sku succeeds.</summary>
	internal static void CompletePurchaseForTest(string sku)
	{
		Debug.Log("[openiab] purchase of " + sku + " completed by a test");
		purchaseSucceededEvent?.Invoke(new Purchase(sku));
	}
}
