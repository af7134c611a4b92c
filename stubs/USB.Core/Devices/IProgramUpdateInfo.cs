// Stand-in for the maker's USB.Core library (not available here): progress of a firmware update,
// passed to the callback of USBDeviceManager.StartFirmwareUpdate.
namespace USB.Core.Devices;

public interface IProgramUpdateInfo
{
    /// <summary>
    /// Fraction done, from 0 to 1.
    /// </summary>
    float ProgressAmount { get; }
}

internal sealed class ProgramUpdateInfo(float progressAmount) : IProgramUpdateInfo
{
    public float ProgressAmount { get; } = progressAmount;
}
