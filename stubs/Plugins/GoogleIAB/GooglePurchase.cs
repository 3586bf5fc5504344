/*
 * Stands in for the Google in-app billing plugin's GooglePurchase: one owned product as the billing service reports
 * it (the purchase's JSON and its signature). The stand-in makes one only for a test's simulated paid purchase.
 */
public class GooglePurchase
{
	/// <summary>The product (SKU) bought.</summary>
	public string productId { get; private set; }
	/// <summary>The purchase data as the billing service sent it.</summary>
	public string originalJson { get; private set; }
	/// <summary>The service's signature of <see cref="originalJson"/>; empty for a simulated purchase.</summary>
	public string signature { get; private set; }

	public GooglePurchase(string productId, string originalJson, string signature)
	{
		this.productId = productId;
		this.originalJson = originalJson;
		this.signature = signature;
	}

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, originalJson: {1}, signature: {2}", productId, originalJson, signature);
	}
}
