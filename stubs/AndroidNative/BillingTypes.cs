// Stand-in for Stan's Assets (Android Native billing): products, purchases, inventory and billing results.
using System.Collections.Generic;

public class GoogleProductTemplate
{
    public string SKU { get; internal set; }
    public string Title { get; internal set; }
    public float Price { get; internal set; }
    public string LocalizedPrice { get; internal set; }
}

public class GooglePurchaseTemplate
{
    public string SKU { get; internal set; }
    public string orderId { get; internal set; }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products { get; private set; } = new List<GoogleProductTemplate>();

    /// <summary>Bought and not yet consumed.</summary>
    public List<GooglePurchaseTemplate> Purchases { get; private set; } = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
    public const int OK = 0;
    public const int USER_CANCELED = 1;
    public const int ITEM_UNAVAILABLE = 4;
    public const int ITEM_NOT_OWNED = 8;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public int response { get; private set; }
    public string message { get; private set; }
    public GooglePurchaseTemplate purchase { get; private set; }

    public bool isSuccess
    {
        get { return response == OK; }
    }
}
