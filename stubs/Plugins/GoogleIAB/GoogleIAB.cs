/*
 * Stands in for the Google in-app billing plugin's GoogleIAB: the calls into the billing service. This machine has
 * no billing service that can take money, so it answers unpaid: billing is reported supported, an inventory query
 * lists no purchases and the asked products that the game's catalog (Data/CatalogDataContainer.json beside the
 * assembly) knows, with its titles, descriptions and prices; every purchase fails and nothing is owned, so every
 * consume fails. Only a test's own call to SimulatePaidPurchaseForTest makes a purchase succeed. The licence key
 * given to init is not checked. Answers arrive through GoogleIABManager's events on its next Update. As the service
 * does, a listing's title ends with the app's name in parentheses (here a neutral " (Game)").
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class GoogleIAB
{
	private static bool _initialized;
	private static bool _logging;
	private static readonly Dictionary<string, GooglePurchase> _owned = new Dictionary<string, GooglePurchase>(StringComparer.OrdinalIgnoreCase);

	/// <summary>Connects to the billing service; billingSupportedEvent follows.</summary>
	public static void init(string publicKey)
	{
		_initialized = true;
		GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
	}

	/// <summary>Logs each answer when on.</summary>
	public static void enableLogging(bool shouldEnable) { _logging = shouldEnable; }

	/// <summary>Kept for the plugin's call shape; the stand-in has no signatures to verify.</summary>
	public static void setAutoVerifySignatures(bool shouldVerify) { }

	/// <summary>Asks for the owned products and the listings of <paramref name="skus"/>: queryInventorySucceededEvent
	/// with what is owned and a listing per SKU the catalog knows, or queryInventoryFailedEvent when offline or not
	/// initialized.</summary>
	public static void queryInventory(string[] skus)
	{
		if (!_initialized || Application.internetReachability == NetworkReachability.NotReachable)
		{
			Answer("queryInventory failed: " + (_initialized ? "network unreachable" : "billing not initialized"));
			GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventoryFailed(_initialized ? "Network unreachable" : "Billing not initialized"));
			return;
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>(_owned.Values);
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus ?? new string[0])
		{
			GoogleSkuInfo info = FindInCatalog(sku);
			if (info != null) infos.Add(info);
		}
		Answer("queryInventory: " + purchases.Count + " owned, " + infos.Count + " listed");
		GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos));
	}

	/// <summary>Starts a purchase: it always fails here (purchaseFailedEvent), as no payment can be taken.</summary>
	public static void purchaseProduct(string sku)
	{
		Answer("purchase of " + sku + " failed: billing unavailable");
		GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Billing unavailable (response 3): " + sku + " was not bought"));
	}

	/// <summary>Consumes an owned product: consumePurchaseSucceededEvent when owned, else consumePurchaseFailedEvent.</summary>
	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (sku != null && _owned.TryGetValue(sku, out purchase))
		{
			_owned.Remove(sku);
			Answer("consumed " + sku);
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumeSucceeded(purchase));
			return;
		}
		Answer("consume of " + sku + " failed: not owned");
		GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumeFailed("Item not owned (response 8): " + sku));
	}

	/// <summary>FOR TESTS ONLY (nothing in the game calls it): acts as if the buyer paid for
	/// <paramref name="productId"/>: it becomes owned and purchaseSucceededEvent follows.</summary>
	public static void SimulatePaidPurchaseForTest(string productId)
	{
		string json = JsonSerializer.Serialize(new Dictionary<string, object> { { "productId", productId }, { "purchaseState", 0 } });
		GooglePurchase purchase = new GooglePurchase(productId, json, "");
		_owned[productId] = purchase;
		GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
	}

	private static void Answer(string message)
	{
		if (_logging) Debug.Log("GoogleIAB: " + message);
	}

	/// <summary>The listing of <paramref name="sku"/> from the first catalog object whose ItemId matches (any case; an id
	/// starting with '.' is the end of the full id; "<id>_catalog", the regular-price product, lists as <id>).</summary>
	private static GoogleSkuInfo FindInCatalog(string sku)
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Data", "CatalogDataContainer.json");
		if (sku == null || !File.Exists(path)) return null;
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
		{
			JsonElement? item = Find(doc.RootElement, sku.EndsWith("_catalog", StringComparison.OrdinalIgnoreCase) ? sku.Substring(0, sku.Length - 8) : sku);
			if (item == null) return null;
			double price = Number(item.Value, "RegularPrice");
			if (price <= 0) price = Number(item.Value, "Price");
			return new GoogleSkuInfo(sku, Text(item.Value, "Title") + " (Game)", price > 0 ? price.ToString("0.00", CultureInfo.InvariantCulture) : "", Text(item.Value, "Description"));
		}
	}

	private static JsonElement? Find(JsonElement e, string sku)
	{
		if (e.ValueKind == JsonValueKind.Object)
		{
			string id = Text(e, "ItemId");
			if (string.Equals(id, sku, StringComparison.OrdinalIgnoreCase) || id.StartsWith(".") && sku.EndsWith(id, StringComparison.OrdinalIgnoreCase)) return e;
			foreach (JsonProperty p in e.EnumerateObject()) { JsonElement? r = Find(p.Value, sku); if (r != null) return r; }
		}
		else if (e.ValueKind == JsonValueKind.Array)
		{
			foreach (JsonElement c in e.EnumerateArray()) { JsonElement? r = Find(c, sku); if (r != null) return r; }
		}
		return null;
	}

	private static JsonElement? Property(JsonElement e, string name)
	{
		foreach (JsonProperty p in e.EnumerateObject()) if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p.Value;
		return null;
	}

	private static string Text(JsonElement e, string name)
	{
		JsonElement? v = Property(e, name);
		return v != null && v.Value.ValueKind == JsonValueKind.String ? v.Value.GetString() : "";
	}

	private static double Number(JsonElement e, string name)
	{
		JsonElement? v = Property(e, name);
		return v != null && v.Value.ValueKind == JsonValueKind.Number ? v.Value.GetDouble() : 0;
	}
}
