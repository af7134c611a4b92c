/*
 * Event data for firmware updates: every type carries the updater, progress adds a fraction (the
 * demo updater sends 0 to 0.99), and failure adds the exception.
 */
namespace GARTALIN.Core.Updater
{
    public class FirmwareUpdateEventArgs : EventArgs
    {
        public IFirmwareUpdater Updater { get; set; }
        public FirmwareUpdateEventArgs(IFirmwareUpdater firmwareUpdater) 
        {
            Updater = firmwareUpdater;
        }
    }

    public class FirmwareProgressEventArgs(IFirmwareUpdater firmwareUpdater) : FirmwareUpdateEventArgs(firmwareUpdater)
    {
        public float ProgressAmount { get; set; }
    }


    public class FirmwareFailedEventArgs(IFirmwareUpdater firmwareUpdater) : FirmwareUpdateEventArgs(firmwareUpdater)
    {
        public Exception? Error { get; set; }
    }
}
