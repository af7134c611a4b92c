using Avalonia.Controls.ApplicationLifetimes;
using GARTALIN.Controls.Toasts;
using GARTALIN.Core;
using GARTALIN.Localisation;
using GARTALIN.Updater;
using Serilog;
using System;
using System.Threading.Tasks;
using GARTALIN.Controls.Dialogs;

namespace GARTALIN.UI.Helpers
{
    /// <summary>
    /// Handles Software Version Checking Logic to the extent possible
    /// </summary>
    public static class SoftwareVersionChecker
    {
        /// <summary>
        /// This is the main method for the software version checker
        /// </summary>
        public static void CheckForUpdates()
        {
            // Check for updates. As soon as we get a return we will call the next method
            SoftwareManager.CheckForUpdates(OnUpdateCheckComplete);
        }
        
        /// <summary>
        /// This method is fired on completion of SoftwareManager.CheckForUpdates()
        /// </summary>
        /// <param name="success">True when an update check is successful, false otherwise</param>
        /// <remarks>IMPLEMENTS CALLBACK RECEIVER FOR SoftwareManager.CheckForUpdates()</remarks>
        private static void OnUpdateCheckComplete(bool success)
        { 
            // These versions are logged whether or not the check succeeded, which helps when
            // tracing failed checks.
            Log.Debug($"[SVC] Update check completed: {success}");
            Log.Debug($"[SVC] Found these versions:");
            Log.Debug($"[SVC] Current Version {SoftwareManager.CurrentVersion}");
            Log.Debug($"[SVC] Latest Available Version {SoftwareManager.LatestAvailableVersion}");
            // The download offer appears only when the check succeeded and the manager reports a
            // newer remote version.
            if (success && SoftwareManager.IsRemoteUpdateAvailable())
            {
                ShowDownloadToast();
            }
        }
        
        /// <summary>
        /// Fire-and-forget reminder: an hour later the same download offer is shown again.
        /// </summary>
        private static async void DownloadLater()
        {
            await Task.Delay(TimeSpan.FromMinutes(60));
            ShowDownloadToast();
        }
        
        private static async void InstallLater()
        {
            await Task.Delay(TimeSpan.FromMinutes(60));
            ShowInstallToast();
        }
        
        public static void StartDownload()
        {
            Log.Information("[SVC] Starting software update process.");
            SoftwareManager.StartDownload(DownloadCompleted);
        }
        
        /// <summary>
        /// A failed download is silent here; no error or retry toast is shown.
        /// </summary>
        private static void DownloadCompleted(bool success)
        {
            if (success)
            {
                Log.Information("[SVC] Software update download completed successfully.");
                ShowInstallToast();
            }
        }
        
        private static void ShowDownloadToast()
        {
            // The second half of the sentence reuses the firmware text key. A null latest version
            // leaves an empty version in the text.
            string content = Localiser.Instance["UPD_SoftwareDownloadAvailable1"] + SoftwareManager.LatestAvailableVersion?.ToString() + " " + Localiser.Instance["UPD_FirmwareDownloadAvailable2"];
            string title = Localiser.Instance["UPD_SoftwareDownloadAvailableTitle"];
            string cancelText = Localiser.Instance["UPD_Later"];
            string confirmText = Localiser.Instance["UPD_Download"];
            
            WindowManager.ShowActionToast(title, content, _ => DownloadLater(), _ => StartDownload(), cancelText, confirmText);
        }
        
        private static void ShowInstallToast()
        {
            string content = Localiser.Instance["UPD_SoftwareDownloaded1"] + SoftwareManager.LatestAvailableVersion?.ToString() + " " + Localiser.Instance["UPD_SoftwareDownloaded2"];
            string title = Localiser.Instance["GENERAL_Success"];
            string nowText = Localiser.Instance["UPD_Now"];
            string laterText = Localiser.Instance["UPD_Later"];
            
            // The subtle button reads Later and runs InstallLater, and the primary button reads Now
            // and runs DoInstall.
            WindowManager.ShowActionToast(title, content, _ => InstallLater(), _ => DoInstall(), laterText, nowText);
        }

        private static void DoInstall()
        {
            // The flag is set before shutdown so that shutdown handling can tell an install was
            // asked for.
            SoftwareManager.DoSoftwareUpdate = true;

            // Shutdown is only requested under a classic desktop lifetime; anywhere else the flag
            // is set but the app keeps running.
            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime)
            {
                Log.Information($"[SVC] Requesting application shutdown for software update.");
                lifetime.Shutdown();
            }
        }

        public static void DebugAllowVersionUpdate()
        {
            // A current version of 0.0 makes any published version count as newer, which forces
            // the download offer.
            SoftwareManager.SetCurrentVersion(new Version(0,0));
            CheckForUpdates();
        }
    }
}
