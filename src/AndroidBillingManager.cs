/*
 * Wraps the Android in-app purchase plugin in static calls and tracks whether the store is ready.
 * init subscribes to the billing-setup event and starts loading the store. The setup callback
 * unsubscribes itself and, on success, requests product details. Their callback logs each product
 * and only then sets isInited. purchase and consume pass straight through to the plugin singleton.
 */
using UnityEngine;
using SolneDex;


public class AndroidBillingManager : SystemService
{
	private static bool _isInited = false;
	private static bool ListnersAdded = false;

	public static void init()
	{
		// Once the flag is set, later calls return at once, even after a failed connection, so
		// init never subscribes twice.
		if (ListnersAdded)
		{
			return;
		}
		AndroidInAppPurchaseManager.ActionBillingSetupFinished +=  OnBillingConnected;
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
		ListnersAdded = true;
	}

    public override void OnFinishSetup()
    {
		init();
        base.OnFinishSetup();
    }

    public static void purchase(string SKU)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(SKU);
	}

	public static void consume(string SKU)
	{
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(SKU);
	}

	public static bool isInited
	{
		get { return _isInited; }
	}

	private static void OnBillingConnected(BillingResult result)
	{
		// Each callback removes its own handler first, so a repeated plugin event does not run the
		// chain again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if (result.isSuccess)
		{
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
		}
		else
		{
			_isInited = false;
			Debug.Log("Connection failed Responce: " + result.response.ToString() + " " + result.message);
		}

		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
	}

	private static void OnRetrieveProductsFinised(BillingResult result)
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

		if (result.isSuccess)
		{
			UpdateStoreData();
			_isInited = true;
		}
		else
		{
			_isInited = false;
			Debug.Log("Connection Responce" + result.response.ToString() + " " + result.message);
		}
	}

	static private void UpdateStoreData()
	{
		foreach (GoogleProductTemplate tpl in AndroidInAppPurchaseManager.instance.Inventory.Products)
		{
			Debug.Log("Loaded product: " + tpl.Title + " locationized price=" + tpl.LocalizedPrice);
		}
	}
}
