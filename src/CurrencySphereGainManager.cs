/*
 * Names the ways currency is gained, used as analytics source tags (a bundle purchase, for
 * example).
 */
public static class CurrencySphereGainManager
{
    public enum EventType
    {
        Bundle_purchased
    }
}
