/*
 * Tells whether the game runs on a phone or tablet (touch input). This build runs on a desktop
 * host, so it never does.
 */
public static class DeviceInfo
{
    public static bool IsOnMobileDevice()
    {
        return false;
    }
}
