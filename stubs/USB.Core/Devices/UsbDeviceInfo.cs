// Stand-in for the maker's USB.Core library (not available here): what the USB descriptors of a
// matching unit tell (USBDeviceManager.AvailableDevices and CurrentDevice).
namespace USB.Core.Devices;

public sealed class UsbDeviceInfo
{
    public string Name { get; init; } = "";
    public string SerialNumber { get; init; } = "";
}
