// Stand-in for Stan's Assets' Android in-app billing: prices from the settings; every purchase answers unpaid.
using System;
using System.Collections.Generic;

public class AndroidInAppPurchaseManager
{
	static AndroidInAppPurchaseManager s_client;

	public static event Action<BillingResult> ActionProductPurchased;

	public static AndroidInAppPurchaseManager Client
	{
		get
		{
			if (s_client == null)
				s_client = new AndroidInAppPurchaseManager();
			return s_client;
		}
	}

	internal static void ResetStandIn()
	{
		s_client = null;
		ActionProductPurchased = null;
	}

	public readonly AndroidInventory Inventory = new AndroidInventory();

	AndroidInAppPurchaseManager()
	{
		foreach (KeyValuePair<string, string> p in StandInSettings.Current.Products)
		{
			GoogleProductTemplate t = new GoogleProductTemplate();
			t.SKU = p.Key;
			t.LocalizedPrice = p.Value;
			Inventory.Products.Add(t);
		}
	}

	public void Purchase(string sku)
	{
		StandIns.Later(() =>
		{
			BillingResult result = new BillingResult();
			result.IsSuccess = false;
			result.Purchase.SKU = sku;
			if (ActionProductPurchased != null)
				ActionProductPurchased(result);
		});
	}

	/// <summary>
	/// Nothing is consumed and no event is raised here, unlike the plugin, which asks Google Play
	/// to consume the purchase.
	/// </summary>
	public void Consume(string sku) { }
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class GoogleProductTemplate
{
	public string SKU;
	public string LocalizedPrice;
}

public class BillingResult
{
	public bool IsSuccess;
	public GooglePurchaseTemplate Purchase = new GooglePurchaseTemplate();
}

public class GooglePurchaseTemplate
{
	public string SKU;
}
