/*
 * On mobile, sells a one-off donation through OpenIAB and shows the donated state. Start applies a
 * stored donation flag, subscribes to billing events and, if nothing is purchased yet, initializes
 * the store. Billing support triggers an inventory query. An owned purchase, a successful purchase
 * or the stored flag all lead to OnPurchase. OnPurchase swaps the sprite, disables the button,
 * saves the flag and asks ancestors to drop the banner.
 */
using UnityEngine;

public class SweetRunDonate : MonoBehaviour {
	
	const string google_public_key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	const string SKU_DONATE = "sweetsrun.donation1";
	public Sprite donate_OK;
	public SpriteRenderer render;
	bool bPurchased = false;
	
	// Use this for initialization
	void Start () {
		// Desktop hides the button and returns before subscribing, so the removals in OnDestroy do
		// nothing.
		if(!SweetRunSettings.IS_MOBILE)
		{
			render.gameObject.SetActive(false);
			return;
		}
		
		if(PlayerPrefs.GetInt(SweetRunSettings.DONATE_FLAG, 0) == 1)
		{
			OnPurchase();
		}
		
		OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		
		if(!bPurchased)
		{
			OnePF.Options o = new OnePF.Options();
			// Inventory is not checked at init; OnBillingSupported queries it explicitly.
			o.checkInventory = false;
			o.verifyMode = OnePF.OptionsVerifyMode.VERIFY_EVERYTHING;
			OnePF.OpenIAB.mapSku(SKU_DONATE, OnePF.OpenIAB_Android.STORE_GOOGLE, SKU_DONATE);
			o.storeKeys.Add (OnePF.OpenIAB_Android.STORE_GOOGLE, google_public_key);
			OnePF.OpenIAB.init(o);
		}
	}
	
	void OnBillingSupported() {
		OnePF.OpenIAB.queryInventory(new string[] { SKU_DONATE });
	}
	
	void OnPurchase()
	{
		render.sprite = donate_OK;
		bPurchased = true;
		render.SendMessage("SetButtonActive",false);
		
		PlayerPrefs.SetInt(SweetRunSettings.DONATE_FLAG, 1);
		SendMessageUpwards("DestroyBanner");
	}
		
	// Remove all event handlers
	void OnDestroy() {
		// The events are static, so without these removals they would keep calling a destroyed
		// component.
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceeded;
	}
	
	void OnPurchaseSucceded(OnePF.Purchase purchase) {
		console.log("Purchase Success!");
		switch(purchase.Sku) {
			case SKU_DONATE: 
			{
				OnPurchase();
				break;
			}
			default: Debug.LogWarning("Unknown SKU: " + purchase.Sku); break;
		}
	}
	
	void OnQueryInventorySucceeded(OnePF.Inventory inventory) {
		OnePF.Purchase p = inventory.GetPurchase(SKU_DONATE);
		if(p!=null)
		{
			console.log("Inventory Found!");
			OnPurchase();
		}
	}
	
	void OnButtonEvent(ButtonObject btn)
	{
		// Ignores other buttons, and ignores repeat taps once the purchase is recorded.
		if(!bPurchased && btn.gameObject==render.gameObject)
		{
			OnePF.OpenIAB.purchaseProduct(SKU_DONATE,string.Empty);
		}
	}
}
