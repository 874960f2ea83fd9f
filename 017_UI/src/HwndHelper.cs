/// <summary>
/// Conversions between device pixels and the device-independent units of WPF.
/// </summary>
internal static class HwndHelper
{
    /// <summary>
    /// Device pixels per inch of the screen; WPF has 96 units per inch.
    /// </summary>
    internal static double DevicePixelsPerInch = 96.0;

    internal static double toDeviceIndependentUnits(ushort devicePixels)
    {
        return devicePixels * 96.0 / DevicePixelsPerInch;
    }
}
