// Stand-in for Stan's Assets (Android Native billing): AndroidInAppPurchaseManager. Unpaid: every purchase fails unless a test allows one.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    public static event Action<BillingResult> ActionProductPurchased = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };

    static readonly List<GoogleProductTemplate> catalogue = new List<GoogleProductTemplate>();
    static int orderCounter;

    /// <summary>For tests only: the next Purchase is paid and succeeds; the switch then turns off.</summary>
    public static bool NextPurchaseSucceedsForTest;

    static AndroidInAppPurchaseManager()
    {
        StandIn.ResetHook += () =>
        {
            ActionBillingSetupFinished = delegate { };
            ActionRetrieveProducsFinished = delegate { };
            ActionProductPurchased = delegate { };
            ActionProductConsumed = delegate { };
            orderCounter = 0;
            NextPurchaseSucceedsForTest = false;
        };
    }

    /// <summary>
    /// The store's product list as set up in the developer console: the host adds the products
    /// in the order of the sku indexes the game uses (kept across StandIn resets; the same SKU
    /// again replaces its entry). RetrieveProducDetails hands them out.
    /// </summary>
    public static void AddProduct(string sku, string title, float price)
    {
        // In this stub LocalizedPrice is always a dollar sign and two decimals. The real store
        // gives the price formatted for the user's locale and currency.
        var product = new GoogleProductTemplate
        {
            SKU = sku,
            Title = title,
            Price = price,
            LocalizedPrice = "$" + price.ToString("0.00", CultureInfo.InvariantCulture),
        };
        int index = catalogue.FindIndex(p => p.SKU == sku);
        if (index >= 0)
        {
            catalogue[index] = product;
        }
        else
        {
            catalogue.Add(product);
        }
    }

    bool connected;

    public AndroidInventory Inventory { get; private set; } = new AndroidInventory();

    /// <summary>
    /// Setup here always reports success on the next dispatch. The real plug-in connects to the
    /// Google Play billing service and can report a failure.
    /// </summary>
    public void LoadStore()
    {
        SA_Dispatcher.Post(() =>
        {
            connected = true;
            ActionBillingSetupFinished(new BillingResult(BillingResult.OK, "Setup successful."));
        });
    }

    public void RetrieveProducDetails()
    {
        SA_Dispatcher.Post(() =>
        {
            if (!connected)
            {
                ActionRetrieveProducsFinished(new BillingResult(-1, "Billing service is not connected"));
                return;
            }
            Inventory.Products.Clear();
            Inventory.Products.AddRange(catalogue);
            ActionRetrieveProducsFinished(new BillingResult(BillingResult.OK, "Products loaded: " + catalogue.Count));
        });
    }

    public void Purchase(string sku)
    {
        bool paid = NextPurchaseSucceedsForTest;
        NextPurchaseSucceedsForTest = false;
        SA_Dispatcher.Post(() =>
        {
            var purchase = new GooglePurchaseTemplate { SKU = sku, orderId = "order." + (++orderCounter) };
            if (!Inventory.Products.Exists(p => p.SKU == sku))
            {
                ActionProductPurchased(new BillingResult(BillingResult.ITEM_UNAVAILABLE, "Item unavailable", purchase));
            }
            else if (!paid)
            {
                ActionProductPurchased(new BillingResult(BillingResult.USER_CANCELED, "Purchase not paid", purchase));
            }
            else
            {
                Inventory.Purchases.Add(purchase);
                ActionProductPurchased(new BillingResult(BillingResult.OK, "Purchase successful", purchase));
            }
        });
    }

    public void Consume(string sku)
    {
        SA_Dispatcher.Post(() =>
        {
            var purchase = Inventory.Purchases.Find(p => p.SKU == sku);
            if (purchase == null)
            {
                ActionProductConsumed(new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned", new GooglePurchaseTemplate { SKU = sku }));
                return;
            }
            Inventory.Purchases.Remove(purchase);
            ActionProductConsumed(new BillingResult(BillingResult.OK, "Consumed", purchase));
        });
    }
}
