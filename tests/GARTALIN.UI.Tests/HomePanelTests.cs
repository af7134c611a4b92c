/*
 * Checks the home panel against the simulated unit: renaming, cancelling a rename by clicking
 * outside, live temperature and DIP switch readings, and level meters shown in the configured
 * unit. UnitTestBase resets the simulated unit for each test and connects it through
 * DeviceManager. On disposal it disconnects and puts the display units and language back, because
 * ConfigManager.Config is shared and saved. WaitFor keeps running the UI queue while the unit is
 * polled, so view models see its changes.
 */
using System.Diagnostics;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.UI.Controls;
using GARTALIN.UI.ViewModels.Controls;
using GARTALIN.UI.ViewModels.Panels;
using GARTALIN.Updater;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.UI.Tests;

/// <summary>
/// A fresh stand-in unit per test, connected through the DeviceManager as the start screen does.
/// </summary>
public abstract class UnitTestBase : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test starts with the unit reset.
    /// </summary>
    protected UnitTestBase() => SimulatedUnit.Reset();

    public virtual void Dispose()
    {
        DeviceManager.Instance.TryDeviceDisconnect();
        // Some tests change these shared settings and save them; restoring them here keeps later
        // tests on decibels and English.
        ConfigManager.Config.InputDisplayUnit = ConfigManager.Config.OutputDisplayUnit = Constants.LevelDisplayUnit.Decibels;
        ConfigManager.Config.Language = "English";
        ConfigManager.Save();
        SimulatedUnit.Reset();
    }

    protected static IDevice Connect()
    {
        // Dropping any current connection first makes the next connect read everything from the
        // unit again.
        DeviceManager.Instance.TryDeviceDisconnect();
        // The unit shows up in AvailableDevices only after enumeration, so this waits for it.
        WaitFor(() => DeviceManager.Instance.AvailableDevices.Count > 0);
        DeviceManager.Instance.ConnectToDeviceAtIndex(0);
        return DeviceManager.Instance.CurrentDevice!;
    }

    /// <summary>Runs the UI thread's queue until the condition holds (the unit is polled off it).</summary>
    protected static void WaitFor(Func<bool> condition)
    {
        var sw = Stopwatch.StartNew();
        // Polls every 10 ms, running queued UI jobs between checks, and fails the test after five
        // seconds instead of hanging.
        while (!condition())
        {
            Assert.True(sw.ElapsedMilliseconds < 5000, "Condition not met in time.");
            Dispatcher.UIThread.RunJobs();
            Thread.Sleep(10);
        }
    }
}

public class HomePanelTests : UnitTestBase
{
    [AvaloniaFact]
    public void Rename_is_written_to_the_unit_and_read_back_after_a_reconnect()
    {
        Connect();
        var vm = new DeviceNameViewModel();
        // Names are compared trimmed of surrounding whitespace.
        Assert.Equal(SimulatedUnit.DEFAULT_NAME, vm.DeviceName.Trim());

        vm.OnShowInputBox();
        vm.DeviceNameInput = "Lobby";
        vm.SubmitNameChange();

        Assert.False(vm.ShowInputBox);
        Assert.Equal("Lobby", vm.DeviceName.Trim());
        // Reconnecting forces a fresh read, so the second view model gets the name from the unit.
        Connect();
        Assert.Equal("Lobby", new DeviceNameViewModel().DeviceName.Trim());
    }

    [AvaloniaFact]
    public void Click_outside_cancels_the_rename_after_the_name_is_shown_again()
    {
        Connect();
        // Aligned top-left, the control keeps its own small size, so (590, 390) in the 600 by 400
        // window lands outside it.
        var name = new DeviceName { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
        var window = new Window { Content = name, Width = 600, Height = 400 };
        window.Show();
        // Leaving the panel and coming back takes the control out of the window and puts it back.
        window.Content = null;
        window.Content = name;
        var vm = (DeviceNameViewModel)name.DataContext!;
        vm.OnShowInputBox();

        window.MouseDown(new Point(590, 390), MouseButton.Left);

        Assert.False(vm.ShowInputBox);
        window.Close();
    }

    [AvaloniaFact]
    public void Home_shows_the_units_temperature_and_dip_switches_as_they_change()
    {
        Connect();
        var window = new Window { Content = new HomePanel(), Width = 1200, Height = 1000 };
        window.Show();

        SimulatedUnit.Temperature = 256;
        SimulatedUnit.DipSwitches = 0b0010_0110;

        var temperature = (TemperatureMonitorViewModel)window.GetVisualDescendants().OfType<TemperatureMonitor>().Single().DataContext!;
        // The temperature is polled, so the test waits for the raw reading 256 to appear as 50.0C.
        WaitFor(() => temperature.Temperature == "50.0C");
        var switches = window.GetVisualDescendants().OfType<ToggleSwitch>().Where(t => t.Classes.Contains("dipswitch")).ToList();
        WaitFor(() => switches[0].IsChecked == true);
        // These are the expected switch states for the pattern set above, in the order the
        // switches appear in the visual tree.
        Assert.Equal([true, false, false, true, false, true, false, false], switches.Select(s => s.IsChecked == true));
        var shown = window.GetVisualDescendants().OfType<DipSwitch>().Single().GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text).ToList();
        Assert.Contains(Localiser.Instance["DIPSW_ZONE1_LIMITER"], shown);
        var summary = (DipSwitchDisplayViewModel)window.GetVisualDescendants().OfType<DipSwitchDisplay>().Single().DataContext!;
        Assert.Equal(Localiser.Instance["DIPSW_HI_100V"], summary.Output1Mode);
        Assert.Equal(Localiser.Instance["DIPSW_LO_4OHM"], summary.Output2Mode);
        Assert.Equal(Localiser.Instance["DIPSW_ON"], summary.FrontPanelLock);
        window.Close();
    }

    [AvaloniaFact]
    public void Level_readings_reach_one_meter_per_channel_in_the_chosen_unit()
    {
        ConfigManager.Config.InputDisplayUnit = Constants.LevelDisplayUnit.Volts; // dBu: 0 dB is +10 dBu
        ConfigManager.Save();
        SimulatedUnit.Levels = [58, 40, 46, 0];
        Connect();

        var vm = new HomePanelViewModel();

        // The first input reaching 10 on the converted scale shows the readings have arrived; the
        // other meters are then read once.
        WaitFor(() => vm.InputLevels[0].Level == 10);
        Assert.Equal(-8, vm.InputLevels[1].Level);
        // The reading of 0 is expected to show as negative infinity on its meter.
        Assert.Equal([-12, double.NegativeInfinity], vm.OutputLevels.Select(m => m.Level));
        Assert.Equal("dBu", vm.InputLevels[0].UnitType);
    }
}
