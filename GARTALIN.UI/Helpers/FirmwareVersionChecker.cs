/*
 * Decides whether to offer a firmware download or a device firmware update, and shows toasts that
 * let the user act on either. The constructor reads the local firmware version and the connected
 * device's version synchronously, then starts the remote check, which keeps running after the
 * constructor returns. Three versions are shared state: a download is offered when remote is newer
 * than local, and a device update when the device is older than local. Later buttons re-show their
 * toast after 60 minutes, confirm buttons start the download or the update dialog, and a finished
 * download re-reads the versions before offering the device update.
 */
using Avalonia.Controls.ApplicationLifetimes;
using GARTALIN.Controls.Toasts;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Updater;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.Updater;
using GARTALIN.UI.Controls;
using Serilog;
using System;
using System.Threading.Tasks;
using GARTALIN.Controls.Dialogs;

namespace GARTALIN.UI.Helpers
{

    /// <summary>
    /// Handles Firmware Version Checking Logic.
    /// </summary> 
    internal class FirmwareVersionChecker
    {
        /// <summary>
        /// One manager instance supplies the local, remote and downloaded version information used
        /// by every check in this object.
        /// </summary>
        private FirmwareManager _fm = new FirmwareManager();

        /// <summary>
        /// All three start at the empty Version 0.0 so comparisons work before any check fills
        /// them; with no local firmware, local stays 0.0 and no device update is offered.
        /// </summary>
        private Version _localVersion = new Version();
        private Version _remoteVersion = new Version();
        private Version _deviceVersion = new Version();

        // DEFAULT CONSTRUCTOR
        public FirmwareVersionChecker()
        {
            // Local and device versions are set first so that the comparisons in the remote check
            // already see them.
            CheckLocalFirmware();
            CheckDeviceFirmware();
            CheckRemoteFirmware();
        }


        public void CheckDeviceFirmware()
        {
            IDevice device = DeviceManager.Instance.CurrentDevice;

            if (device is UsbDevice)
            {
                // Only USB devices are asked directly for their version.
                _deviceVersion = device.GetVersion();
                return;
            }

            // Other devices get the latest available version, the same value local is read from,
            // so DeviceUpdateAvailable finds them equal and offers nothing; with no firmware known
            // the value is 0.0.0.
            _deviceVersion = _fm.LastestAvailableVersion?.Version ?? new Version(0, 0, 0);
        }

        private void CheckLocalFirmware()
        {
            if (_fm.HasLocalFirmware)
            {
                _localVersion = _fm.LastestAvailableVersion.Version;
                Log.Information($"[FVC] Local version: {_localVersion}");
            }
            else
            {
                Log.Information("[FVC] No local firmware found.");
            }
        }

        private async void CheckRemoteFirmware()
        {
            // The constructor returns at this await; the rest of the method runs later, once the
            // remote check completes.
            if (await _fm.HasRemoteFirmware() == true)
            {
                // A missing remote version falls back to the empty 0.0, which never exceeds the local
                // version, so no download toast appears.
                _remoteVersion = _fm.LastestAvailableRemoteVersion?.Version ?? new Version();

                // A download offer takes precedence; the device update is then offered from
                // DownloadLater or after the download finishes.
                if (DownloadAvailable())
                {
                    ShowDownloadToast();
                    return;
                }
            }


            // Reached when there is no remote firmware or it is not newer than local.
            if (DeviceUpdateAvailable())
            {
                ShowDeviceUpdateToast();
            }
        }

        private bool DownloadAvailable()
        {
            return (_remoteVersion > _localVersion);
        }

        private bool DeviceUpdateAvailable()
        {
            // Example: device 1.2.0 and local 1.3.0 gives true, while equal versions give false.
            return ( _deviceVersion < _localVersion);
        }

        private async void DownloadLater()
        {
            // Choosing Later on the download still offers the device update at once, and the
            // download toast returns after an hour.
            if (DeviceUpdateAvailable())
            {
                ShowDeviceUpdateToast();
            }

            await Task.Delay(TimeSpan.FromMinutes(60));
            ShowDownloadToast();
        }

        private async void UpdateLater()
        {
            await Task.Delay(TimeSpan.FromMinutes(60));
            ShowDeviceUpdateToast();
        }

        public void StartDownload()
        {
            Log.Information("[MVM] Starting firmware update process.");
            _fm.GetOnlineUpdate(DownloadCompleted);
        }

        private void DownloadCompleted(bool success)
        {
            // On failure the versions are left unchanged and no further toast appears.
            if (!success)
            {
                ErrorManager.Report(Localiser.Instance["UPD_FirmwareDownloadError"], ErrorSeverity.Minor);
                return;

            }

            ShowDownloadSuccessToast();

            if (_fm.LastestAvailableVersion == null)
            {
                ErrorManager.Report(Localiser.Instance["UPD_FirmwareVersionError"], ErrorSeverity.Minor);
                return;

            }

            // The device version is refreshed and local is then set to the newly downloaded
            // version, so the comparison below treats the fresh download as the target.
            CheckDeviceFirmware();

            _localVersion = _fm.LastestAvailableVersion.Version;


            if (DeviceUpdateAvailable())
            {
                ShowDeviceUpdateToast();
            }
        }

        /// <summary>
        /// Stops with a minor error if the current device has no updater or no version is known;
        /// otherwise points the updater at the downloaded file in the system firmware folder and
        /// opens the update dialog.
        /// </summary>
        public void StartDeviceUpdate()
        {
            IFirmwareUpdater? updater = DeviceManager.Instance.CurrentDevice?.FirmwareUpdater;

            if (updater == null)
            {
                ErrorManager.Report(Localiser.Instance["UPD_FirmwareUpdaterError"], ErrorSeverity.Minor);
                return;

            }

            FirmwareVersion? version = _fm.LastestAvailableVersion;

            if (version == null)
            {
                ErrorManager.Report(Localiser.Instance["UPD_FirmwareVersionError"], ErrorSeverity.Minor);
                return;

            }

            updater.SetUpdateFilePath(System.IO.Path.Combine(Constants.FILE_LOCATION_SYSTEM_FIRMWARE, version.LocalFileName));

            // The dialog cannot be closed by clicking outside it.
            IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
                .SetViewModel(dialog => new UpdateFirmwareDialog())
                .SetCanDissmissWithClick(false)
                .Build();

            WindowManager.DialogManager.TryShowDialog(dialog);

        }

        private void ShowDownloadToast()
        {
            // The message is two localised halves placed around the remote version number.
            string content = Localiser.Instance["UPD_FirmwareDownloadAvailable1"] + _remoteVersion.ToString() + " " + Localiser.Instance["UPD_FirmwareDownloadAvailable2"];
            string title = Localiser.Instance["UPD_FirmwareDownloadAvailableTitle"];
            string cancelText = Localiser.Instance["UPD_Later"];
            string confirmText = Localiser.Instance["UPD_Download"];
            
            WindowManager.ShowActionToast(title, content, _ => DownloadLater(), _ => StartDownload(), cancelText, confirmText);
        }

        private void ShowDeviceUpdateToast()
        {
            // Names the local version, which is the version the device would be updated to.
            string content = Localiser.Instance["UPD_OptionalDeviceUpdateAvailable1"] + _localVersion.ToString() + " " + Localiser.Instance["UPD_OptionalDeviceUpdateAvailable2"];
            string title = Localiser.Instance["UPD_OptionalDeviceUpdateAvailableTitle"];
            string cancelText = Localiser.Instance[ "UPD_Later"];
            string confirmText = Localiser.Instance["UPD_Update"];

            WindowManager.ShowActionToast(title, content, _ => UpdateLater(), _ => StartDeviceUpdate(), cancelText, confirmText);
             
        }

        private void ShowDownloadSuccessToast()
        {
            string content = Localiser.Instance["UPD_FirmwareDownloadSuccess"];
            string title = Localiser.Instance["UPD_DownloadSuccess"];

            WindowManager.ShowSuccessToast(title, content);
        }
    }
}
