/*
 * Drives the debug panel's view model against the simulated unit and checks both what it writes to
 * the unit and what it shows. Tests that need the unit call Connect first. Results are read back
 * through the device interface, through SimulatedUnit's static fields, or through the session's
 * Dialog and Answer helpers, with WaitFor pumping the UI queue while the unit restarts. A
 * reflection call supplies the file the picker would hand over, and the sample theory invokes each
 * sample method by name.
 */
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using GARTALIN.Controls.Toasts;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Controls.EQ;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels.Panels;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.UI.Tests;

public class DebugPanelTests() : DialogSession(withViewModel: false)
{
    [AvaloniaFact]
    public void Panel_shows_serial_version_and_date_and_Generate_Serial_brings_the_unit_back_under_a_new_serial()
    {
        Connect();
        var panel = new DebugPanel();
        // Texts are taken from the logical tree, so the panel does not need to be shown in a
        // window.
        var texts = panel.GetLogicalDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Contains(SimulatedUnit.DEFAULT_SERIAL, texts);
        Assert.Contains("0.14.0", texts);
        // The manufacture date is shown as month and year only.
        Assert.Contains(new DateTime(2024, 6, 1).ToString("MMM yyyy"), texts);

        ((DebugViewModel)panel.DataContext!).GenerateSerial();

        // The result dialog's content is one string holding Old:, Result: and New: lines.
        string shown = (string)Dialog!.Content!;
        Assert.Contains($"Old: {SimulatedUnit.DEFAULT_SERIAL}", shown);
        Assert.Contains("Result: True", shown);
        // [5..] drops the five-character "New: " prefix, so "New: ABC" gives "ABC"; Single fails
        // if there is no New: line or more than one.
        string newSerial = shown.Split('\n').Single(l => l.StartsWith("New: "))[5..];
        // The new serial counts as applied only once the unit has restarted exactly once and is
        // listed again under that serial.
        WaitFor(() => SimulatedUnit.BootCount == 1 && DeviceManager.Instance.AvailableDevices.ToArray().Any(d => d.Serial == newSerial));
    }

    [AvaloniaFact]
    public void Name_and_both_manufacture_dates_are_written_to_the_unit()
    {
        IDevice device = Connect();
        var vm = new DebugViewModel();

        vm.SetNewDeviceName();
        Assert.Equal("GARTALIN GTL140", device.GetDeviceName().Trim());

        vm.SetManufactureDatePP();
        Assert.Equal(new DateTime(2025, 4, 1), device.GetManufactureDate());
        // The view model's displayed date follows the write, formatted as month and year.
        Assert.Equal(new DateTime(2025, 4, 1).ToString("MMM yyyy"), vm.ManuDate);

        vm.SetManufactureDate();
        // SetManufactureDate writes the first day of the current month.
        Assert.Equal(new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1), device.GetManufactureDate());
    }

    [AvaloniaFact]
    public void Front_panel_test_sends_each_LED_and_the_fan_in_the_panel_mask()
    {
        Connect();
        new DebugViewModel().ShowFrontPanelTest();
        var view = (FrontPanelTestDialog)Dialog!.ViewModel!;
        var window = new Window { Content = view };
        window.Show();
        Button StartStop(string text) => view.GetLogicalDescendants().OfType<Button>().Single(b => b.Content!.ToString()!.StartsWith(text));

        StartStop("Start Test").Command!.Execute(null);
        Assert.Equal(1, SimulatedUnit.TestMode);
        // Each toggle's label maps to one bit; all seven together give 64+32+16+8+4+2+1 = 127.
        var bits = new Dictionary<string, int> { ["CH1 RED"] = 64, ["CH1 GREEN"] = 32, ["CH2 RED"] = 16, ["CH2 GREEN"] = 8, ["POWER RED"] = 4, ["POWER GREEN"] = 2, ["FAN"] = 1 };
        int mask = 0;
        foreach (var toggle in view.GetLogicalDescendants().OfType<ToggleButton>())
        {
            // Checking a toggle sends the accumulated mask at once, so TestValue must match after
            // every single step, not only at the end.
            toggle.IsChecked = true;
            mask |= bits[toggle.Content!.ToString()!.Trim()];
            Assert.Equal(mask, SimulatedUnit.TestValue);
        }
        Assert.Equal(127, mask);

        StartStop("End Test").Command!.Execute(null);
        Assert.Equal(0, SimulatedUnit.TestMode);
        window.Close();
    }

    [AvaloniaFact]
    public void Start_Device_Update_flashes_the_chosen_file_and_a_cancelled_picker_does_nothing()
    {
        Connect();
        var vm = new DebugViewModel();

        // The headless platform's picker hands back nothing, as a cancelled one does.
        vm.StartDeviceUpdate();
        Dispatcher.UIThread.RunJobs();
        Assert.Null(Dialog);

        string chosen = Path.Combine(Directory.CreateTempSubdirectory().FullName, "MZ140DX_0.16.0.bin");
        File.WriteAllBytes(chosen, new byte[64]);
        // What the picker hands to the panel when a file is chosen.
        typeof(DebugViewModel).GetMethod("DoDeviceUpdate", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(vm, [chosen]);
        // The update finishes asynchronously; this waits for the completion dialog, whose title is
        // the localised UPD_Complete text.
        WaitFor(() => Dialog?.Title == L("UPD_Complete"));
        Answer("OK");

        // After OK the unit restarts once and then reports the version given in the file name.
        WaitFor(() => SimulatedUnit.BootCount == 1);
        Assert.Equal(new Version(0, 16, 0), SimulatedUnit.Firmware);
    }

    [AvaloniaTheory]
    [InlineData(nameof(DebugViewModel.ShowNotifyDialog), true, "Notification Test!")]
    [InlineData(nameof(DebugViewModel.ShowYesNoDialog), true, "Do you like eggs?")]
    [InlineData(nameof(DebugViewModel.ShowInputDialog), true, "Input Required")]
    [InlineData(nameof(DebugViewModel.ShowEQDialog), true, nameof(EQDialog))]
    [InlineData(nameof(DebugViewModel.ShowLimiterDialog), true, nameof(LimiterDialog))]
    [InlineData(nameof(DebugViewModel.ShowInfoToast), false, "An Info Toast")]
    [InlineData(nameof(DebugViewModel.ShowSuccessToast), false, "A Success Toast")]
    [InlineData(nameof(DebugViewModel.ShowWarningToast), false, "A Warning Toast")]
    [InlineData(nameof(DebugViewModel.ShowActionToast), false, "Update Available")]
    public void Each_sample_shows_its_dialog_or_toast(string sample, bool isDialog, string text)
    {
        // Looks up the public sample method by name and calls it on a new view model.
        typeof(DebugViewModel).GetMethod(sample)!.Invoke(new DebugViewModel(), null);
        Dispatcher.UIThread.RunJobs();

        // Exactly one of a dialog or a toast must appear: a dialog sample shows no matching toast,
        // and a toast sample opens no dialog.
        Assert.Equal(isDialog, Dialog != null);
        // The text may be the dialog's title, its content or, for the EQ and limiter samples, the
        // type name of the view the dialog hosts.
        Assert.Equal(isDialog, new[] { Dialog?.Title, Dialog?.Content, Dialog?.ViewModel?.GetType().Name }.Contains(text));
        Assert.Equal(!isDialog, ToastsShowing(text));
    }

    /// <summary>Whether a toast with this title or text is up (others may come from earlier tests' update checks).</summary>
    private static bool ToastsShowing(string text) =>
        WindowManager.ToastManager.Toasts.OfType<Toast>().Any(t => t.Title as string == text || t.Content as string == text);

    [AvaloniaFact]
    public void Input_sample_returns_the_typed_text_in_a_toast_and_Cancel_shows_nothing()
    {
        var vm = new DebugViewModel();
        vm.ShowInputDialog();
        // Cancel closes the input dialog without raising the follow-up toast.
        Answer("Cancel");
        Assert.False(ToastsShowing("Input received!"));

        vm.ShowInputDialog();
        ((StackPanel)Dialog!.Content!).Children.OfType<TextBox>().Single().Text = "once upon a time";
        // Ok passes the typed text on, and it appears as a toast's title or content.
        Answer("Ok");
        Assert.True(ToastsShowing("once upon a time"));
    }
}
