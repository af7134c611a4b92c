/*
 * Tests config saving and software and firmware downloads against a local HTTP server started from
 * a shell script. A module initializer sets the data folder, update URL and platform through
 * environment variables before anything reads them. The fixture then takes the port from that URL,
 * starts the server and polls the versions address until it answers. Result turns the managers'
 * callback-style methods into tasks with a 30 second limit.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using GARTALIN.Helpers;
using GARTALIN.Updater;
using Xunit;

namespace GARTALIN.Core.Tests;

/// <summary>
/// Starts the update-server stand-in (stubs/UpdateServer/serve.sh) on the free loopback port that
/// GARTALIN_UPDATE_URL names, and stops it after the tests.
/// </summary>
public sealed class UpdateServerFixture : IDisposable
{
    private readonly Process _server;

    public UpdateServerFixture()
    {
        string dir = AppContext.BaseDirectory;
        // Walks up from the test output folder until the script is found. Reaching the root, where
        // GetDirectoryName returns null, throws.
        while (!File.Exists(Path.Combine(dir, "stubs", "UpdateServer", "serve.sh")))
            dir = Path.GetDirectoryName(dir) ?? throw new FileNotFoundException("stubs/UpdateServer/serve.sh");
        string port = new Uri(Environment.GetEnvironmentVariable("GARTALIN_UPDATE_URL")!).Port.ToString();
        _server = Process.Start(new ProcessStartInfo("sh", [Path.Combine(dir, "stubs", "UpdateServer", "serve.sh"), port])
            { RedirectStandardOutput = true, RedirectStandardError = true })!;

        using HttpClient client = new();
        // Up to 100 tries 100 ms apart, about ten seconds, before giving up. A failed request
        // surfaces as an AggregateException from Wait.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                client.GetStringAsync(Constants.APP_URL_VERSIONS).Wait();
                return;
            }
            catch (AggregateException)
            {
                Thread.Sleep(100);
            }
        }
        throw new TimeoutException("The update-server stand-in did not start.");
    }

    /// <summary>
    /// Kill(true) ends the whole process tree, so the server started by the script stops along with
    /// the shell.
    /// </summary>
    public void Dispose() => _server.Kill(true);

    /// <summary>
    /// Points the settings at this machine before Constants is first touched: a temp data folder,
    /// the stand-in server on a free port, and a platform that may download software (Linux refuses).
    /// </summary>
    [ModuleInitializer]
    internal static void PointSettingsAtStandIns()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GARTALIN_DATA_DIR")))
            Environment.SetEnvironmentVariable("GARTALIN_DATA_DIR", Directory.CreateTempSubdirectory("gartalin-").FullName);
        // Binding to port 0 lets the system pick a free loopback port. The listener is stopped
        // right away so the server can take that port.
        TcpListener probe = new(IPAddress.Loopback, 0);
        probe.Start();
        Environment.SetEnvironmentVariable("GARTALIN_UPDATE_URL", $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/");
        probe.Stop();
        Environment.SetEnvironmentVariable("GARTALIN_PLATFORM", "Windows");
    }
}

public class UpdaterTests : IClassFixture<UpdateServerFixture>
{
    /// <summary>
    /// The task's SetResult is the callback, so the first result reported completes the task. If
    /// none arrives within 30 s, awaiting it throws TimeoutException.
    /// </summary>
    private static Task<bool> Result(Action<Action<bool>> start)
    {
        TaskCompletionSource<bool> done = new();
        start(done.SetResult);
        return done.Task.WaitAsync(TimeSpan.FromSeconds(30));
    }

    [Fact]
    public void Config_is_saved_under_the_data_folder_and_loaded_back()
    {
        // The config path must lie under the temp data folder set by the module initializer.
        Assert.StartsWith(Environment.GetEnvironmentVariable("GARTALIN_DATA_DIR")!, Constants.FILE_LOCATION_CONFIG);
        ConfigManager.Config.InputDisplayUnit = Constants.LevelDisplayUnit.VoltsRms;
        ConfigManager.Save();

        ConfigManager.Load();

        Assert.Equal(Constants.LevelDisplayUnit.VoltsRms, ConfigManager.Config.InputDisplayUnit);
    }

    [Fact]
    public async Task Newer_software_is_found_and_downloaded_and_a_wrong_MD5_is_refused()
    {
        // A current version of 1.0.0 lets the server's listed release count as newer.
        SoftwareManager.SetCurrentVersion(new Version(1, 0, 0));
        Assert.True(await Result(SoftwareManager.CheckForUpdates));
        Assert.True(SoftwareManager.IsRemoteUpdateAvailable());

        Assert.True(await Result(SoftwareManager.StartDownload));
        Assert.True(File.Exists(Path.Combine(Constants.FILE_LOCATION_SYSTEM_TEMP, SoftwareManager.LatestAvailableVersion!.FileName)));

        // Replacing the expected checksum makes it disagree with the downloaded file, so the
        // second download reports false.
        SoftwareManager.LatestAvailableVersion.MD5_Checksum = new string('0', 32);
        Assert.False(await Result(SoftwareManager.StartDownload));
    }

    [Fact]
    public async Task Firmware_is_downloaded_verified_and_recorded_and_a_spoilt_file_is_dropped()
    {
        FirmwareManager manager = new();
        Assert.True(await manager.HasRemoteFirmware());

        Assert.True(await Result(manager.GetOnlineUpdate));

        FirmwareVersion local = manager.LastestAvailableVersion;
        Assert.True(manager.HasLocalFirmware);
        Assert.Equal(manager.LastestAvailableRemoteVersion.Version, local.Version);
        // Reloading from disk shows the downloaded firmware was recorded in the saved config, not
        // only in memory.
        ConfigManager.Load();
        Assert.Contains(ConfigManager.Config.LocalFirmwareVersions, v => v.LocalFileName == local.LocalFileName && v.Version == local.Version);

        // Overwriting the file makes the new manager's check fail. It then drops the file and
        // removes its record from the config.
        File.WriteAllText(Path.Combine(Constants.FILE_LOCATION_SYSTEM_FIRMWARE, local.LocalFileName), "spoilt");
        Assert.False(new FirmwareManager().HasLocalFirmware);
        Assert.DoesNotContain(ConfigManager.Config.LocalFirmwareVersions, v => v.LocalFileName == local.LocalFileName);
    }
}
