/*
 * Stands in for the Google in-app billing plugin's GoogleSkuInfo: the store listing of one product (title, formatted
 * price, description).
 */
public class GoogleSkuInfo
{
	public string productId { get; private set; }
	public string title { get; private set; }
	/// <summary>The price as shown to the buyer; empty when unknown.</summary>
	public string price { get; private set; }
	public string description { get; private set; }

	public GoogleSkuInfo(string productId, string title, string price, string description)
	{
		this.productId = productId;
		this.title = title;
		this.price = price;
		this.description = description;
	}

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}, description: {3}", productId, title, price, description);
	}
}
