/*
 * Tracks firmware images for devices. The constructor checks the records stored in the shared
 * config, removes any whose file is missing or fails its MD5 check, and keeps the highest
 * remaining version. HasRemoteFirmware fetches and filters the remote list, and caches success for
 * the life of the instance. GetOnlineUpdate then downloads the highest listed version, verifies
 * it, stores its record in the config and re-runs the local check. GetOnlineUpdate reports false
 * until a remote check has succeeded.
 */
using GARTALIN.Core.Devices;
using GARTALIN.Helpers;
using Newtonsoft.Json;

namespace GARTALIN.Updater
{
    public class FirmwareManager
    {
        public bool IsFirmwareUpdateAvailable;

        public bool HasLocalFirmware;
        private bool _hasRemoteFirmware;

        /// <summary>
        /// When no stored record passes verification, this is a blank record with version 0.0 and
        /// an empty file name, not null.
        /// </summary>
        public FirmwareVersion LastestAvailableVersion;
        public FirmwareVersion LastestAvailableRemoteVersion;

        /// <summary>
        /// Only Checked short-circuits later calls. After Error, the next HasRemoteFirmware call
        /// fetches the list again.
        /// </summary>
        private RemoteStatus _remoteStatus = RemoteStatus.NotChecked;
        private List<FirmwareVersion> _onlineAvailableVersions = new List<FirmwareVersion>();

        public FirmwareManager()
        {
            CheckLocalFirmware();
        }

        /// <summary>
        /// Being async void, this returns to the caller at the first await. The outcome reaches the
        /// caller only through taskResult, which may be null.
        /// </summary>
        public async void GetOnlineUpdate(Action<bool> taskResult)
        {
            if (!_hasRemoteFirmware)
            {
                taskResult?.Invoke(false);
                return;
            }

            // The search starts from a blank record with version 0.0, so any listed version above
            // 0.0 replaces it. If every entry is 0.0, the blank record stays and the download
            // returns false because its file name is empty.
            FirmwareVersion latest = new FirmwareVersion();
            foreach (FirmwareVersion v in _onlineAvailableVersions)
            {
                if (v.Version > latest.Version)
                    latest = v;
            }

            bool updateResult = await DownloadAndProcessFirmware(latest);
            taskResult?.Invoke(updateResult);
        }

        private void CheckLocalFirmware()
        {
            // In the empty case this only sets the flag. The loop below then keeps the blank
            // record, and the final test leaves the flag false.
            if (ConfigManager.Config.LocalFirmwareVersions.Count == 0)
            {
                HasLocalFirmware = false;
            }

            FirmwareVersion latest = new FirmwareVersion();
            // Failed records are collected here and removed after the loop, because removing items
            // from a list while a foreach is enumerating it throws.
            List<FirmwareVersion> toRemoveVersions = new List<FirmwareVersion>();
            foreach (FirmwareVersion v in ConfigManager.Config.LocalFirmwareVersions)
            {
                if (!VerifyLocalFirmwareFile(v))
                    toRemoveVersions.Add(v);
                else
                {
                    if (v.Version > latest.Version)
                        latest = v;
                }
            }
            if (toRemoveVersions.Count > 0)
            {
                foreach (FirmwareVersion v in toRemoveVersions)
                    ConfigManager.Config.LocalFirmwareVersions.Remove(v);
                // Save is called only when records were actually removed, and it also raises
                // OnConfigChanged.
                ConfigManager.Save();
            }

            LastestAvailableVersion = latest;
            // The blank starting record has an empty file name. This test therefore passes only
            // when a verified record with a version above 0.0 was found.
            if (LastestAvailableVersion != null && !string.IsNullOrEmpty(LastestAvailableVersion.LocalFileName))
            {
                HasLocalFirmware = true;
            }
        }

        /// <summary>
        /// Returns true at once after an earlier successful fetch on this instance. Otherwise it
        /// tries the fetch again.
        /// </summary>
        public async Task<bool> HasRemoteFirmware()
        {
            if (_remoteStatus == RemoteStatus.Checked)
                return true;

            await CheckRemoteFirmware();
            return _remoteStatus == RemoteStatus.Checked;
        }
        private async Task CheckRemoteFirmware()
        {
            if (_remoteStatus == RemoteStatus.Checked)
                return;

            if (await GetRemoteVersions())
            {
                _remoteStatus = RemoteStatus.Checked;
                _hasRemoteFirmware = true;
            }
            else
            {
                _remoteStatus = RemoteStatus.Error;
            }
        }
        private async Task<bool> GetRemoteVersions()
        {
            string url = Constants.APP_URL_FIRMWARE_LIST;
            try
            {
                // Fetch the JSON text from the URL
                string jsonText = await RemoteConnection.GetHttpPage(url);
                if (string.IsNullOrEmpty(jsonText))
                {
                    return false;
                }

                List<FirmwareVersion>? versions = JsonConvert.DeserializeObject<List<FirmwareVersion>>(jsonText);
                if (versions == null)
                {
                    return false;
                }

                // Reset available versions
                _onlineAvailableVersions.Clear();
                // The Select adds each verified entry to _onlineAvailableVersions as a side
                // effect. That works because OrderByDescending enumerates the whole filtered
                // sequence before FirstOrDefault returns. Versions compare numerically, so 1.10
                // ranks above 1.9.
                LastestAvailableRemoteVersion = versions
                    .Where(v => VerifyRemoteFirmwareFile(v))
                    .Select(v =>
                    {
                        _onlineAvailableVersions.Add(v);
                        return v;
                    })
                    .OrderByDescending(v => v.Version)
                    .FirstOrDefault() ?? new FirmwareVersion();
                // When no entry passes verification, the ?? fallback is discarded, the remote
                // latest becomes null, and the check counts as failed.
                if (_onlineAvailableVersions.Count == 0)
                {
                    LastestAvailableRemoteVersion = null;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.Report(ex, "Error checking for firmware update: " + ex.Message, ErrorSeverity.Low);
                return false;
            }
        }

        private async Task<bool> DownloadAndProcessFirmware(FirmwareVersion version)
        {
            if (string.IsNullOrEmpty(version.LocalFileName))
                return false;

            try
            {
                // LocalFileName has already passed VerifyRemoteFirmwareFile, so it is a bare file
                // name and joins directly under the firmware folder.
                string localpath = Path.Combine(Constants.FILE_LOCATION_SYSTEM_FIRMWARE, version.LocalFileName);
                string url = Path.Combine(Constants.APP_URL_FIRMWARE, version.LocalFileName);

                // Download the file
                await RemoteConnection.GetFileFromUrl(url, localpath);

                // A downloaded file that fails its checksum is not recorded in the config.
                if (!VerifyLocalFirmwareFile(version))
                    return false;

                // Save to config
                ConfigManager.Config.LocalFirmwareVersions.Add(version);
                ConfigManager.Save();
                // Re-running the local check after saving updates LastestAvailableVersion and
                // HasLocalFirmware to include the new record.
                CheckLocalFirmware();

                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.Report(ex, "Error downloading firmware: " + ex.Message, ErrorSeverity.Low);
                return false;
            }
        }

        private bool VerifyLocalFirmwareFile(FirmwareVersion firmware)
        {
            // A local record is valid when it passes the remote checks, its file exists in the
            // firmware folder, and that file's MD5 matches the stored checksum.
            string localFilePath = Path.Combine(Constants.FILE_LOCATION_SYSTEM_FIRMWARE, firmware.LocalFileName);

            if (!VerifyRemoteFirmwareFile(firmware))
                return false;

            if (!File.Exists(localFilePath))
                return false;

            // Verify MD5
            if (!EncryptionHelper.CheckMD5FromFilePath(localFilePath, firmware.MD5_Checksum))
            {
                ErrorManager.Report("MD5 checksum mismatch for " + firmware.LocalFileName + ".", ErrorSeverity.Low);
                return false;
            }

            return true;
        }
        private bool VerifyRemoteFirmwareFile(FirmwareVersion firmware)
        {
            // Verify device type Id
            if (firmware.DeviceType == MzDeviceTypes.UNKNOWN)
                return false;

            // Check if file name is null or empty, or names a file outside the firmware folder
            if (string.IsNullOrEmpty(firmware.LocalFileName) || Path.GetFileName(firmware.LocalFileName) != firmware.LocalFileName)
                return false;
            // Check if MD5 checksum is null or empty
            if (string.IsNullOrEmpty(firmware.MD5_Checksum))
                return false;

            return true;
        }
    }
}
