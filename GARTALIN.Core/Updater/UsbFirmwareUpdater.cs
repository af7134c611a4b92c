/*
 * Runs a firmware update through a UsbService. The base class validates the file path before
 * StartUpdate here checks the connection and hands the file to the service. A callback turns each
 * progress report into OnProgressChanged, and the update then ends with either completion or
 * failure.
 */
using GARTALIN.Core.Services;
using USB.Core.Devices;

namespace GARTALIN.Core.Updater
{
    public class UsbFirmwareUpdater : FirmwareUpdaterBase
    {
        private UsbService _com;

       

        public UsbFirmwareUpdater(UsbService com)
        {
            this._com = com;
        }

        /// <summary>
        /// When not connected this raises failed and returns.
        /// </summary>
        protected override void StartUpdate(string filePath)
        {
            // UsbService.StartFirmwareUpdate returns silently when disconnected, so without this
            // check completion would be reported with nothing flashed.
            if (!_com.IsConnected())
            {
                UpdateFailed(new FirmwareFailedEventArgs(this) { Error = new FirmwareUpdateException("No device connected.") });
                return;
            }

            try
            {
                // Completion is raised after StartFirmwareUpdate returns, so the call is treated
                // as blocking until the update finishes.
                _com.StartFirmwareUpdate(filePath, FirmwareUpdateCallback);
                UpdateCompleted(new FirmwareUpdateEventArgs(this));
            }
            catch (Exception exception)
            {
                // UpdateCompleted runs inside the try, so an exception thrown by a completion
                // subscriber also ends up here and raises OnUpdateFailed.
                var failedArgs = new FirmwareFailedEventArgs(this);
                failedArgs.Error = exception;
                UpdateFailed(failedArgs);
            }
        }

        void FirmwareUpdateCallback(IProgramUpdateInfo programUpdate)
        {
            FirmwareProgressEventArgs progressArgs = new FirmwareProgressEventArgs(this);
            progressArgs.ProgressAmount = programUpdate.ProgressAmount;
            ProgressChanged(progressArgs);
        }
    }
}
