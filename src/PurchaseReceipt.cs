/// <summary>
/// Holds a purchased item id and receipt text; ToString prints both on two lines.
/// </summary>
public class PurchaseReceipt
{
    public string ItemId;
    public string base64EncodedTransactionReceipt;

    public override string ToString()
    {
        return string.Format("Item Id: {0}\nReceipt: {1}", ItemId, base64EncodedTransactionReceipt);
    }
}
