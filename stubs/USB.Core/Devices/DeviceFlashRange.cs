// Stand-in for the maker's USB.Core library (not available here). Core only declares a field of this
// type and never uses it, so it carries nothing.
namespace USB.Core.Devices;

public class DeviceFlashRange
{
}
