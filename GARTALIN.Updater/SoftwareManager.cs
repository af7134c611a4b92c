/*
 * Checks for, downloads and launches application updates, keeping all state in static fields
 * shared across the process. CheckForUpdates fetches the remote version list and keeps the highest
 * version that matches this OS and has both a file name and a checksum. IsRemoteUpdateAvailable
 * compares that version with the running one. StartDownload fetches the installer into an emptied
 * temp folder and verifies its MD5. RunSoftwareInstaller launches the installer only when
 * DoSoftwareUpdate is true.
 */
using GARTALIN.Helpers;
using Newtonsoft.Json;
using System.Diagnostics;

namespace GARTALIN.Updater
{
    public static class SoftwareManager
    {
        /// <summary>
        /// If SetCurrentVersion has not supplied a value, this is filled lazily from the loaded
        /// assembly named GARTALIN-CTRL. It stays null if no loaded assembly has that name.
        /// </summary>
        public static Version? CurrentVersion;
        public static SoftwareVersion? LatestAvailableVersion;
        public static bool DoSoftwareUpdate;

        public static Version? GetCurrentVersion()
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "GARTALIN-CTRL")?.GetName().Version;
        }
        public static void SetCurrentVersion(Version version)
        {
            CurrentVersion = version;
        }

        public static bool IsRemoteUpdateAvailable()
        {
            if (LatestAvailableVersion == null)
                return false;

            if (CurrentVersion == null)
                CurrentVersion = GetCurrentVersion();

            return LatestAvailableVersion.Version > CurrentVersion;
        }

        public static void CheckForUpdates(Action<bool> taskResult)
        {
            if (CurrentVersion == null)
                CurrentVersion = GetCurrentVersion();

            // The method returns immediately. The fetch runs on the thread pool, so taskResult is
            // invoked on a pool thread, not on the caller's thread.
            _ = Task.Run(async () =>
            {
                bool result = await GetRemoteVersions();
                taskResult?.Invoke(result);
            });
        }
        /// <summary>
        /// Being async void, this reports only through taskResult. The catch turns any exception
        /// from the download into a false result.
        /// </summary>
        public static async void StartDownload(Action<bool> taskResult)
        {
            if (LatestAvailableVersion == null)
            {
                taskResult?.Invoke(false);
                return;
            }
            try
            {
                bool success = await DownloadAndProcessSoftware(LatestAvailableVersion);
                taskResult?.Invoke(success);
            }
            catch (Exception ex)
            {
                ErrorManager.Report(ex, "Error downloading software: " + ex.Message, ErrorSeverity.Medium);
                taskResult?.Invoke(false);
            }
        }
        private static async Task<bool> DownloadAndProcessSoftware(SoftwareVersion version)
        {
            // These checks repeat the list filter because LatestAvailableVersion is a public field
            // and may hold an entry that never went through it.
            if (string.IsNullOrEmpty(version.FileName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(version.MD5_Checksum))
            {
                return false;
            }

            try
            {
                string localpath = Path.Combine(Constants.FILE_LOCATION_SYSTEM_TEMP, version.FileName);

                // Windows is the default URL, and Mac overrides it. On Linux, the throw lands in
                // the catch below, so the result is false and the temp folder is left untouched.
                // Any other OS uses the Windows URL.
                string url = Path.Combine(Constants.APP_URL_WINDOWS, version.FileName);
                if (SystemInfo.IsMac())
                {
                    url = Path.Combine(Constants.APP_URL_MAC, version.FileName);
                }
                else if (SystemInfo.IsLinux())
                {
                    throw new NotSupportedException("Linux software updates are not supported yet.");
                }

                // Every top-level file in the temp folder is deleted before the download. A file
                // that cannot be deleted is reported and skipped.
                CleanTempDirectory();

                // Download the file
                await RemoteConnection.GetFileFromUrl(url, localpath);

                // Verify MD5
                if (!EncryptionHelper.CheckMD5FromFilePath(localpath, version.MD5_Checksum))
                {
                    ErrorManager.Report("MD5 checksum mismatch for " + version.FileName + ".", ErrorSeverity.Low);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.Report(ex, "Error downloading new software: " + ex.Message, ErrorSeverity.Low);
                return false;
            }
        }

        private static async Task<bool> GetRemoteVersions()
        {
            string url = Constants.APP_URL_VERSIONS;
            try
            {
                // Fetch the JSON text from the URL
                string jsonText = await RemoteConnection.GetHttpPage(url);
                if (string.IsNullOrEmpty(jsonText))
                {
                    return false;
                }

                List<SoftwareVersion>? versions = JsonConvert.DeserializeObject<List<SoftwareVersion>>(jsonText);
                // An empty or null list counts as failure. A non-empty list whose entries all fail
                // verification instead sets LatestAvailableVersion to null and still returns true.
                if (versions == null || versions.Count == 0)
                {
                    ErrorManager.Report("No software versions found in remote list.", ErrorSeverity.Low);
                    return false;
                }

                // The highest verified version wins; for example, 1.4.0 beats 1.3.9.
                LatestAvailableVersion = versions
                    .Where(VerifyRemoteSoftwareFile)
                    .OrderByDescending(v => v.Version)
                    .FirstOrDefault();

                return true;
            }
            catch (Exception ex)
            {
                ErrorManager.Report(ex, "Error fetching remote version list: " + ex.Message, ErrorSeverity.Low);
                return false;
            }
        }
        private static bool VerifyRemoteSoftwareFile(SoftwareVersion version)
        {
            // Verify platform
            if (version.Platform != SystemInfo.Os)
                return false;

            // Check if file name is null or empty, or names a file outside the temp folder
            if (string.IsNullOrEmpty(version.FileName) || Path.GetFileName(version.FileName) != version.FileName)
                return false;
            // Check if MD5 checksum is null or empty
            if (string.IsNullOrEmpty(version.MD5_Checksum))
                return false;

            return true;
        }

        public static void RunSoftwareInstaller()
        {
            // Unless DoSoftwareUpdate is true, this does nothing and reports nothing.
            if (!DoSoftwareUpdate)
                return;

            if (LatestAvailableVersion == null)
            {
                ErrorManager.Report("No software version available to install.", ErrorSeverity.Low);
                return;
            }
            // The path is rebuilt from the file name, so it points at the downloaded file only if
            // LatestAvailableVersion has not changed since StartDownload.
            string localpath = Path.Combine(Constants.FILE_LOCATION_SYSTEM_TEMP, LatestAvailableVersion.FileName);

            if (!File.Exists(localpath))
            {
                ErrorManager.Report("Software file doesn't exist!", ErrorSeverity.Low);
                return;
            }

            try
            {
                if (SystemInfo.IsWindows())
                {
                    string directory = Path.GetDirectoryName(localpath) ?? "";

                    // With UseShellExecute set, the shell opens the file according to its type
                    // instead of requiring a native executable. The working directory is the temp
                    // folder.
                    Process updateProcess = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = localpath,
                            WorkingDirectory = directory,
                            UseShellExecute = true
                        }
                    };
                    updateProcess.Start();
                }
                else if (SystemInfo.IsLinux())
                {
                    Process.Start(localpath);
                }
                else if (SystemInfo.IsMac())
                {
                    // No real concept of "Activation" on macOS like on Windows
                    Process.Start("open", new[] { localpath });
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged, so launch failures reach the caller instead
                // of being reported here.
                throw;
            }
        }

        private static void CleanTempDirectory()
        {
            // If the temp folder does not exist, Directory.GetFiles throws. That throw happens
            // inside DownloadAndProcessSoftware's try, so the download returns false. Subfolders
            // are left alone.
            string[] files = Directory.GetFiles(Constants.FILE_LOCATION_SYSTEM_TEMP);
            foreach (string file in files)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    ErrorManager.Report(ex, "Error deleting existing file in the temp " + file + ": " + ex.Message, ErrorSeverity.Low);
                }
            }
        }
    }

    /// <summary>
    /// FirmwareManager uses this status: NotChecked is the starting state, Checked is cached, and
    /// Error allows a retry.
    /// </summary>
    public enum RemoteStatus
    {
        NotChecked,
        Checked,
        Error
    }
}
