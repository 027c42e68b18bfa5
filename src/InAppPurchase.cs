/*
 * Static wrapper around the Android billing client for the single "removeads" product. init runs
 * its body once per process; it registers the product and the three listeners and then connects. A
 * successful billing setup leads to a product-details request, and only the success of that
 * request sets isInited. A successful purchase or consume of "removeads" writes "ShowAdd" = 1,
 * which AdManager and GameManager read to stop ads, and hides the current banner.
 */
using UnityEngine;

public class InAppPurchase : MonoBehaviour {
	public const string REMOVE_ADS = "removeads";

	private static bool ListenersAdded = false;
	private static bool _isInited = false;

	public static void init() {


		// This guard stops repeated calls, such as from GameManager.Start after each scene reload,
		// from adding duplicate handlers.
		if (ListenersAdded) {
			return;
		}


		AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_BASE64_PUBLIC_KEY_HERE";
		AndroidInAppPurchaseManager.Client.AddProduct (REMOVE_ADS);
		
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		AndroidInAppPurchaseManager.Client.Connect ();
		
		ListenersAdded = true;
	}


	public static void purchase(string SKU) {
		Debug.Log ("##### trying to purchase " + SKU);
		AndroidInAppPurchaseManager.Client.Purchase(SKU);
	}

	public static bool isInited {
		get {return _isInited;}
	}


	
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		// SKUs other than "removeads" pass through the switch unchanged, but OnProductPurchased
		// still writes "ShowAdd" = 1 for any successful purchase.
		switch(purchase.SKU) {
		case InAppPurchase.REMOVE_ADS:
			Debug.Log("###### Ad Remove Success!" );
			PlayerPrefs.SetInt("ShowAdd",1);
			AdManager.instance.HideBanner ();
			break;
		}
	}

	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
		switch(purchase.SKU) {
		case InAppPurchase.REMOVE_ADS:
			Debug.Log("###### OnProcessingConsumeProduct!" );
			PlayerPrefs.SetInt("ShowAdd",1);
			AdManager.instance.HideBanner ();
			break;
		}
	}
	
	private static void OnProductPurchased(BillingResult result) {

		if (result.IsSuccess) {
			Debug.Log("###### sending for purchase" );
			OnProcessingPurchasedProduct (result.Purchase);
			PlayerPrefs.SetInt("ShowAdd",1);
			AdManager.instance.HideBanner ();

		} else {
			
			Debug.Log("Cousume Responce: " + result.Response.ToString() + " " + result.Message);

		}
		Debug.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message);
	}
	
	private static void OnProductConsumed(BillingResult result) {	
		
		if(result.IsSuccess) {	
			OnProcessingConsumeProduct(result.Purchase);

		} else {
			Debug.Log("Cousume Responce: " + result.Response.ToString() + " " + result.Message);

		}
		Debug.Log("Cousume Responce: " + result.Response.ToString() + " " + result.Message);
		
		
		
	}
	
	private static void OnBillingConnected(BillingResult result) {
		// Removing the handler makes it run once per connection attempt.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		
		if(result.IsSuccess) {
			
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished +=  OnRetrieveProductsFinished;
			AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
		}
		
		Debug.Log("###### Connection Responce: " + result.Response.ToString() + " " + result.Message);
		
	}
	
	/// <summary>
	/// On failure _isInited stays false, and nothing here requests the details again.
	/// </summary>
	static void OnRetrieveProductsFinished(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;
		//we are done loading prices and stuff, now we could use our store
		if (result.IsSuccess) {
			UpdateStoreData ();
			_isInited = true;
		} else {
		}
	}


	private static void UpdateStoreData() {
		
		foreach(GoogleProductTemplate product in AndroidInAppPurchaseManager.Client.Inventory.Products) {

			Debug.Log("Loaded product: " + product.Title);	
		}
		
		
	}


}
