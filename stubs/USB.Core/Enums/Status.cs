// Stand-in for the maker's USB.Core library (not available here): the status of the last command sent
// to the unit, as USBDeviceManager.GetReplyStatus reports it.
namespace USB.Core.Enums;

public enum Status
{
    OK,
    Error,
    UnknownCommand,
    NoDevice
}
