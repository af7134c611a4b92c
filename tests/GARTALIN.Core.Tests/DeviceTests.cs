/*
 * Drives the DeviceManager against a simulated unit through the UnitSession base. It covers
 * connecting by serial, gating on firmware version, writing identity data, restarts, device list
 * changes, factory reset, firmware flashing and polled monitors. Each test gets a reset unit and
 * no connection. Tests that wait for the unit to drop or come back use WaitFor, which also runs
 * the queued USB reports. A nested poller checks that PollingFeature restarts after a failed read
 * and after a stop.
 */
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Services;
using GARTALIN.Core.Updater;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.Core.Tests;

public class DeviceTests : UnitSession
{
    [Fact]
    public void Connects_to_the_listed_unit_by_serial()
    {
        var device = Connect();

        // A unit reporting 0.14.0 needs no update and exposes two input and two output channels.
        Assert.False(device.UpdateRequired);
        Assert.Equal(new Version(0, 14, 0), device.GetVersion());
        Assert.Equal(SimulatedUnit.Serial, device.GetSerialNumber());
        Assert.Equal(2, device.GetFeatures<InputChannel>().Count());
        Assert.Equal(2, device.GetFeatures<OutputChannel>().Count());
    }

    [Fact]
    public void Unit_with_old_firmware_is_flagged_update_required()
    {
        // Lowering the simulated firmware to 0.12 before connecting makes the device flag an
        // update as required and leaves it without a temperature monitor feature.
        SimulatedUnit.Firmware = new Version(0, 12);

        var device = Connect();

        Assert.True(device.UpdateRequired);
        Assert.Equal(new Version(0, 12, 0), device.GetVersion());
        Assert.Null(device.GetFeature<ITemperatureMonitor>());
    }

    [Fact]
    public void Name_serial_and_manufacture_date_are_written_and_read_back()
    {
        var device = Connect();
        Assert.True(device.SetDeviceName("Stage Left"));
        Assert.True(device.SetManufactureDate(new DateTime(2023, 3, 15)));

        // The name comes back padded with spaces to 16 characters: "Stage Left" is 10 characters
        // plus 6 spaces. The manufacture date keeps only year and month, with the day read back as
        // the first.
        Assert.Equal("Stage Left      ", device.GetDeviceName());
        Assert.Equal(new DateTime(2023, 3, 1), device.GetManufactureDate());

        // A new serial takes effect after the reset that follows it: the unit comes back under it.
        Assert.True(device.SetSerialNumber("GTL-NEW-42"));
        Assert.Equal("GTL-NEW-42", Connect("GTL-NEW-42").GetSerialNumber());
    }

    [Fact]
    public void A_connection_reads_the_serial_the_unit_came_back_with()
    {
        // UsbService is used here without the manager's device object. This shows that a new
        // connection reads the serial afresh once the unit rejoins under another one.
        var usb = new UsbService();
        Assert.True(usb.ConnectToDevice(0));
        Assert.Equal(SimulatedUnit.DEFAULT_SERIAL, usb.GetSerialNumber());

        Assert.True(usb.SetSerialNumber("GTL-NEW-42"));
        // The manager listing the new serial shows the unit has come back after the reset. Only
        // then is it connected again.
        WaitFor(() => Manager.AvailableDevices.Any(d => d.Serial == "GTL-NEW-42"));
        Assert.True(usb.ConnectToDevice(0));

        Assert.Equal("GTL-NEW-42", usb.GetSerialNumber());
    }

    [Fact]
    public void Restart_drops_the_unit_and_it_comes_back()
    {
        var device = Connect();
        bool? lastConnection = null;
        Manager.OnConnectionChanged += (connected, _) => lastConnection = connected;

        device.SendRestart();

        // The restart first drops the connection. The unit rejoins after the 200 ms reboot delay
        // set by UnitSession, and its boot count becomes one.
        WaitFor(() => lastConnection == false && Manager.CurrentDevice == null);
        Assert.Equal(SimulatedUnit.Serial, Connect().GetSerialNumber());
        Assert.Equal(1, SimulatedUnit.BootCount);
    }

    [Fact]
    public void Units_still_attached_stay_listed_when_the_connected_one_goes()
    {
        Connect();

        // A reported device list that holds only another serial drops the current connection but
        // keeps that other unit listed.
        Manager.DeviceListChanged([[SimulatedUnit.MANUFACTURER, SimulatedUnit.PRODUCT, "GTL140DX-000002"]]);

        Assert.Null(Manager.CurrentDevice);
        Assert.Equal("GTL140DX-000002", Assert.Single(Manager.AvailableDevices).Serial);
    }

    [Fact]
    public void Factory_reset_restores_user_and_eq_settings()
    {
        // Gain and EQ are changed on the unit first, so the reset has values to undo.
        var input = Connect().GetFeature<InputChannel>()!;
        input.InputGain.GainDB = -6;
        input.InputGain.SetFeatureInfo();
        input.EQ.Enabled = true;
        input.EQ.SetFeatureInfo();

        Manager.CurrentDevice!.ResetToFactoryDefaults();

        // The reset reboots the unit. The features are rebuilt from a new connection and read only
        // after that boot, so the values come from the unit rather than from objects already held.
        WaitFor(() => SimulatedUnit.BootCount == 1);
        input = Connect().GetFeature<InputChannel>()!;
        input.InputGain.ReadFeatureInfo();
        input.EQ.ReadFeatureInfo();
        Assert.Equal(0, input.InputGain.GainDB);
        Assert.False(input.EQ.Enabled);
    }

    [Fact]
    public void Firmware_update_reports_progress_and_the_unit_runs_it_after_restart()
    {
        // The version in the file name, 0.15.0, is the one the unit reports after flashing and
        // restarting.
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "MZ140DX_0.15.0.bin");
        File.WriteAllText(file, "firmware image");
        var device = Connect();
        var progress = new List<float>();
        bool completed = false;
        device.FirmwareUpdater.OnProgressChanged += (_, e) => progress.Add(e.ProgressAmount);
        device.FirmwareUpdater.OnUpdateCompleted += (_, _) => completed = true;

        device.FirmwareUpdater.SetUpdateFilePath(file);
        // The asserts right after this call need StartUpdate to have finished, with its completion
        // and progress events raised, before it returns.
        device.FirmwareUpdater.StartUpdate();

        Assert.True(completed);
        Assert.Equal(0f, progress.First());
        Assert.Equal(1f, progress.Last());
        // Progress never goes backwards: the list equals its own sorted copy, and it runs from 0
        // to 1.
        Assert.Equal(progress.Order(), progress);
        device.SendRestart();
        WaitFor(() => SimulatedUnit.BootCount == 1);
        Assert.Equal(new Version(0, 15, 0), Connect().GetVersion());
    }

    [Fact]
    public void Firmware_update_of_an_unreadable_image_fails()
    {
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "MZ140DX_0.15.0.bin");
        // An empty image must fail with InvalidDataException, reported through OnUpdateFailed
        // rather than thrown.
        File.WriteAllBytes(file, []);
        var device = Connect();
        Exception? error = null;
        device.FirmwareUpdater.OnUpdateFailed += (_, e) => error = e.Error;

        device.FirmwareUpdater.SetUpdateFilePath(file);
        device.FirmwareUpdater.StartUpdate();

        Assert.IsType<InvalidDataException>(error);
    }

    [Fact]
    public void Firmware_update_without_a_connected_unit_fails()
    {
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "MZ140DX_0.15.0.bin");
        File.WriteAllText(file, "firmware image");
        var device = Connect();
        Exception? error = null;
        device.FirmwareUpdater.OnUpdateFailed += (_, e) => error = e.Error;
        // The device object is kept but the connection is dropped, so the update has no unit to
        // flash and fails with FirmwareUpdateException.
        Manager.TryDeviceDisconnect();

        device.FirmwareUpdater.SetUpdateFilePath(file);
        device.FirmwareUpdater.StartUpdate();

        Assert.IsType<FirmwareUpdateException>(error);
    }

    [Fact]
    public void Levels_temperature_and_dip_switches_are_polled_from_the_unit()
    {
        // Raw level values from the unit: by the asserts below, 58 reads as 0 dB, 46 as -12, 52 as
        // -6, and 0 as silence at minus infinity. The temperature value 256 reads as 50 degrees.
        SimulatedUnit.Levels = [58, 0, 46, 52];
        SimulatedUnit.Temperature = 256;
        var device = Connect();
        var levels = device.GetFeature<ILevelMonitors>()!;
        var temperature = device.GetFeature<ITemperatureMonitor>()!;
        var dips = device.GetFeature<IDipSwitches>()!;

        // The dip switches are set only after connecting, so the polling loop, not the first read,
        // has to pick up the change.
        SimulatedUnit.DipSwitches = 0b0100_0010;

        // Levels, temperature and switches are polled in the background, so each value is waited
        // for rather than read once.
        WaitFor(() => levels.OutputChannelLevels[1] == -6);
        Assert.Equal([0, double.NegativeInfinity], levels.InputChannelLevels);
        Assert.Equal(-12, levels.OutputChannelLevels[0]);
        WaitFor(() => Math.Abs(temperature.Temperature - 50.0) < 0.01);
        WaitFor(() => dips.InputRoute);
        Assert.Equal([true, false], dips.AmpConfig);
        Assert.Equal([false, false], dips.LimiterConfig);
    }

    [Fact]
    public void Polling_starts_again_after_a_read_that_throws_and_right_after_a_stop()
    {
        // The first read throws, which ends the polling task. Waiting for it to complete shows the
        // failure ends the loop instead of hanging it.
        var poller = new Poller();
        poller.StartPolling();
        WaitFor(() => poller.Loop.IsCompleted);

        // Starting again must make a new loop that keeps reading.
        poller.StartPolling();
        WaitFor(() => poller.Reads > 2);
        // A start right after a stop must not be lost to the old loop winding down: the read count
        // has to keep rising past its value at the restart.
        poller.StopPolling();
        poller.StartPolling();
        int reads = poller.Reads;

        WaitFor(() => poller.Reads > reads + 2);
        poller.StopPolling();
    }

    /// <summary>
    /// Polls every 10 ms; its first read throws.
    /// </summary>
    private sealed class Poller : PollingFeature
    {
        /// <summary>
        /// Counts every call to ReadFeatureInfo, the failing first one included.
        /// </summary>
        public int Reads;
        /// <summary>
        /// Exposes the base class's polling task so the test can wait for it to end.
        /// </summary>
        public Task Loop => _pollingTask;
        public override string Name => "Poller";
        public override int PollingTimeMs { get; set; } = 10;

        public override void ReadFeatureInfo()
        {
            // Only the first read throws, so every later loop reads normally.
            if (++Reads == 1)
                throw new InvalidOperationException("First read fails.");
        }

        public override void SetFeatureInfo(object sender = null) { }
    }

    [Fact]
    public void Demo_unit_connects_polls_and_disconnects_without_usb()
    {
        bool? connected = null;
        Manager.OnConnectionChanged += (c, _) => connected = c;

        // The demo device connects with no USB unit, raises OnConnectionChanged with true, and
        // exposes two input channels.
        Manager.ConnectDemoDevice();

        Assert.True(connected);
        var levels = Manager.CurrentDevice!.GetFeature<ILevelMonitors>()!;
        int reads = 0;
        // Counting monitor reads shows the demo unit's polling is running. Disconnecting then
        // clears CurrentDevice and reports false.
        levels.OnMonitorRead += _ => reads++;
        WaitFor(() => reads > 0);
        Assert.Equal(2, Manager.CurrentDevice.GetFeatures<InputChannel>().Count());
        Manager.TryDeviceDisconnect();
        Assert.Null(Manager.CurrentDevice);
        Assert.False(connected);
    }
}
