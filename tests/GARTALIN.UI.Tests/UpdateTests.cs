/*
 * Runs the firmware update flow end to end against the simulated unit and a local update server.
 * UpdateServerStandIn is a class fixture: one server process serves all of UpdateTests, and
 * disposing it clears the recorded firmware. DialogSession gives each test a fresh unit and main
 * window. Its Connect, Answer and WaitFor drive the DialogManager's dialogs by their localised
 * contents and titles. The tests cover a download and flash ending in a restart on the new
 * version, a flash the unit refuses, a failed download, and the progress and failure reporting of
 * UpdateFirmwareDialog.
 */
using System.Diagnostics;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels;
using GARTALIN.UI.ViewModels.Controls;
using GARTALIN.UI.Views;
using GARTALIN.Updater;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.UI.Tests;

/// <summary>
/// Runs the update-server stand-in (stubs/UpdateServer/serve.sh) on the port GARTALIN_UPDATE_URL names.
/// </summary>
public sealed class UpdateServerStandIn : IDisposable
{
    private readonly Process _server;

    public UpdateServerStandIn()
    {
        // Walks up from the output folder until the script is found, and throws once
        // GetDirectoryName returns null at the root.
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs/UpdateServer/serve.sh")))
            dir = Path.GetDirectoryName(dir) ?? throw new FileNotFoundException("stubs/UpdateServer/serve.sh");
        // The script is given the port of Constants.APP_URL_VERSIONS, so it answers where the
        // program fetches versions.
        _server = Process.Start(new ProcessStartInfo("sh", [Path.Combine(dir, "stubs/UpdateServer/serve.sh"), new Uri(Constants.APP_URL_VERSIONS).Port.ToString()])
            { RedirectStandardOutput = true, RedirectStandardError = true })!;
        using HttpClient client = new();
        // Polls up to 100 times, 100 ms apart. Any response counts, since GetAsync completes
        // without a fault on error statuses and fails only when nothing answers.
        for (int i = 0; !client.GetAsync(Constants.APP_URL_VERSIONS).ContinueWith(t => t.IsCompletedSuccessfully).Result; i++)
        {
            Assert.True(i < 100, "The update-server stand-in did not start.");
            Thread.Sleep(100);
        }
    }

    public void Dispose()
    {
        // Kill(true) ends the script together with any processes it started.
        _server.Kill(true);
        // Firmware fetched here would be offered to the units of later tests.
        ConfigManager.Config.LocalFirmwareVersions.Clear();
        ConfigManager.Save();
    }
}

/// <summary>
/// The program's main window with a fresh stand-in unit, and the dialog the DialogManager shows.
/// </summary>
public abstract class DialogSession : IDisposable
{
    /// <summary>
    /// Vm is null when the session is built without a view model, and the window then has no
    /// DataContext.
    /// </summary>
    protected readonly MainWindowViewModel? Vm;
    protected readonly MainWindow Window;

    protected DialogSession(bool withViewModel)
    {
        // The unit is reset before the view model is made, so the new window sees a fresh unit.
        SimulatedUnit.Reset();
        Vm = withViewModel ? new MainWindowViewModel() : null;
        Window = new MainWindow { DataContext = Vm };
        Window.Show();
        Dispatcher.UIThread.RunJobs();
    }

    public void Dispose()
    {
        // Disconnects before dismissing dialogs and toasts and before unsubscribing this window's
        // handlers.
        DeviceManager.Instance.TryDeviceDisconnect();
        WindowManager.DialogManager.DismissDialog();
        WindowManager.ToastManager.DismissAll();
        if (Vm != null)
            DeviceManager.Instance.OnConnectionChanged -= Vm.OnDeviceConnected;
        ErrorManager.OnErrorOccurred -= Window.HandleError;
        // Each test has its own window on the shared managers: this one lets go of them.
        Window.DataContext = null;
        Window.Close();
        SimulatedUnit.Reset();
    }

    /// <summary>
    /// Null when no dialog is shown or the shown one is not a Dialog.
    /// </summary>
    protected static Dialog? Dialog => WindowManager.DialogManager.ActiveDialog as Dialog;

    /// <summary>
    /// Waits compare against L's text, so they match whatever language Localiser.Instance has.
    /// </summary>
    protected static string L(string key) => Localiser.Instance[key];

    protected static IDevice Connect()
    {
        // Waits for the device list before connecting to its first entry, then runs queued work.
        WaitFor(() => DeviceManager.Instance.AvailableDevices.Count > 0);
        DeviceManager.Instance.ConnectToDeviceAtIndex(0);
        Dispatcher.UIThread.RunJobs();
        return DeviceManager.Instance.CurrentDevice!;
    }

    /// <summary>Presses one of the shown dialog's buttons.</summary>
    protected static void Answer(string button) =>
        Dialog!.ActionButtons.First(b => b.Content as string == button).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    /// <summary>Runs the UI thread's queue until the condition holds (the unit and the flash work off it).</summary>
    protected static void WaitFor(Func<bool> condition)
    {
        // Allows 8 s, longer than the menu tests' WaitFor, and runs no layout.
        var sw = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(sw.ElapsedMilliseconds < 8000, "Condition not met in time.");
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(10);
        }
    }
}

/// <summary>
/// As a class fixture, the server starts once before these tests and is disposed after the last
/// one.
/// </summary>
public class UpdateTests : DialogSession, IClassFixture<UpdateServerStandIn>
{
    // No firmware on disk to begin with: each test picks its own way to a firmware.
    public UpdateTests() : base(withViewModel: true) => ConfigManager.Config.LocalFirmwareVersions.Clear();

    [AvaloniaFact]
    public void Old_unit_downloads_firmware_flashes_it_and_restarts_on_it()
    {
        // Version 0.12 sends the program to UpdateRequiredView, which offers a download.
        SimulatedUnit.Firmware = new Version(0, 12);
        Connect();
        Assert.IsType<UpdateRequiredView>(Vm!.MainView);

        WaitFor(() => Dialog?.Content as string == L("UPDR_FirmwareAvailableToDownload"));
        Answer("YES");
        // After YES the download runs, and then the flash dialog appears.
        WaitFor(() => Dialog?.ViewModel is UpdateFirmwareDialog);
        WaitFor(() => Dialog?.Title == L("UPD_Complete"));
        Answer("OK");

        // A boot count of 1 shows the unit restarted once, and the program is back on the start
        // screen.
        WaitFor(() => SimulatedUnit.BootCount == 1 && Vm.MainView is StartView);
        Assert.Equal(new Version(0, 15, 0), SimulatedUnit.Firmware);
    }

    [AvaloniaFact]
    public void Failed_flash_of_the_local_firmware_shows_the_error_and_returns_to_the_start_screen()
    {
        // An empty image, recorded with its MD5 as a download would be, passes the checks; the unit refuses it.
        File.WriteAllBytes(Path.Combine(Constants.FILE_LOCATION_SYSTEM_FIRMWARE, "MZ140DX_0.13.0.bin"), []);
        // Registering the file as local firmware means the YES answer flashes it without a
        // download.
        ConfigManager.Config.LocalFirmwareVersions.Add(new FirmwareVersion
            { DeviceType = MzDeviceTypes.MZ140DX, Version = new(0, 13, 0), LocalFileName = "MZ140DX_0.13.0.bin", MD5_Checksum = "d41d8cd98f00b204e9800998ecf8427e" });
        SimulatedUnit.Firmware = new Version(0, 12);
        Connect();

        WaitFor(() => Dialog?.Content as string == L("UPDR_FirmwareAvailableToDownload"));
        Answer("YES");

        // The failure shows both the error dialog and the start screen.
        WaitFor(() => Vm!.MainView is StartView && Dialog?.Title == L("Update_Failed"));
        Assert.Contains("Empty firmware image", (string)Dialog!.Content!);
        Assert.Equal(new Version(0, 12), SimulatedUnit.Firmware);
    }

    [AvaloniaFact]
    public void Failed_firmware_download_returns_to_the_start_screen()
    {
        // A folder where the download is to be written makes the download fail.
        string download = Path.Combine(Constants.FILE_LOCATION_SYSTEM_FIRMWARE, "MZ140DX_0.15.0.bin");
        // File.Delete does nothing when no file exists; it clears the path so a folder can take
        // it.
        File.Delete(download);
        Directory.CreateDirectory(download);
        try
        {
            SimulatedUnit.Firmware = new Version(0, 12);
            Connect();
            WaitFor(() => Dialog?.Content as string == L("UPDR_FirmwareAvailableToDownload"));
            Answer("YES");

            WaitFor(() => Vm!.MainView is StartView);
            Assert.Equal(new Version(0, 12), SimulatedUnit.Firmware);
        }
        finally
        {
            // Removing the folder lets later tests write the firmware file there.
            Directory.Delete(download);
        }
    }

    [AvaloniaFact]
    public void Dialog_shows_the_updaters_progress_then_asks_to_restart_and_shows_a_failure()
    {
        IDevice device = Connect();
        string image = Path.Combine(Directory.CreateTempSubdirectory().FullName, "MZ140DX_0.14.2.bin");
        // The image is 64 zero bytes, so it is not empty.
        File.WriteAllBytes(image, new byte[64]);
        device.FirmwareUpdater!.SetUpdateFilePath(image);

        // Creating the dialog starts the flash of the image set above; nothing else is called
        // before the wait.
        var view = new UpdateFirmwareDialog();
        var vm = (UpdateFirmwareDialogViewModel)view.DataContext!;
        var progress = new List<int>();
        vm.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(vm.ProgressBarValue)) progress.Add(vm.ProgressBarValue); };
        WaitFor(() => Dialog?.Title == L("UPD_Complete"));

        // More than two progress updates, never going down and ending at 100.
        Assert.True(progress.Count > 2 && progress.SequenceEqual(progress.Order()) && progress[^1] == 100);
        Assert.Equal(100, view.GetLogicalDescendants().OfType<ProgressBar>().Single().Value);
        // The view shows the updating text, then the reset text, in that order.
        Assert.Equal(new[] { L("UPD_UpdatingFirmware"), L("UPD_CompleteReseting") }, view.GetLogicalDescendants().OfType<TextBlock>().Select(t => t.Text));

        File.Delete(image);
        // With the image deleted, a new view model starts the update again, and the missing file
        // is reported as an invalid firmware file.
        _ = new UpdateFirmwareDialogViewModel();
        WaitFor(() => Dialog?.Title == L("Update_Failed"));
        Assert.Contains("Invalid firmware file", (string)Dialog!.Content!);
    }
}
