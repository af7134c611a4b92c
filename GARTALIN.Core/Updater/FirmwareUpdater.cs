/*
 * Contract for a firmware updater that takes an update file path and a start call. It reports
 * progress, completion and failure through three events. Each event has its own argument type,
 * declared by the delegates below.
 */
using USB.Core.Devices;

namespace GARTALIN.Core.Updater;

public interface IFirmwareUpdater
{
    event FirmwareProgressEventHandler OnProgressChanged;
    event FirmwareUpdateEventHandler OnUpdateCompleted;
    event FirmwareFailedEventHandler OnUpdateFailed;
    void SetUpdateFilePath(string path);
    void StartUpdate();
}

public delegate void FirmwareUpdateEventHandler(object sender, FirmwareUpdateEventArgs e);
public delegate void FirmwareFailedEventHandler(object sender, FirmwareFailedEventArgs e);
public delegate void FirmwareProgressEventHandler(object sender, FirmwareProgressEventArgs e);
