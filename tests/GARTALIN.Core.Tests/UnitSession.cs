using GARTALIN.Core.Devices;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.Core.Tests;

[CollectionDefinition("Simulated unit", DisableParallelization = true)]
public class SimulatedUnitCollection;

/// <summary>
/// Each test starts with no unit connected and a fresh simulated unit that reboots and flashes fast.
/// </summary>
[Collection("Simulated unit")]
public abstract class UnitSession
{
    protected static DeviceManager Manager => DeviceManager.Instance;

    protected UnitSession()
    {
        Manager.TryDeviceDisconnect();
        SimulatedUnit.Reset();
        SimulatedUnit.RebootDelayMs = 200;
        SimulatedUnit.FlashStepDelayMs = 0;
    }

    /// <summary>
    /// Connects, as the start screen does, to the listed unit with the given serial.
    /// </summary>
    protected static UsbDevice Connect(string? serial = null)
    {
        serial ??= SimulatedUnit.Serial;
        int index = -1;
        WaitFor(() => (index = Manager.AvailableDevices.ToList().FindIndex(d => d.Serial == serial)) >= 0);
        Manager.ConnectToDeviceAtIndex(index);
        return Assert.IsType<UsbDevice>(Manager.CurrentDevice);
    }

    /// <summary>
    /// Drops the connection and connects again, so every feature is new and must read from the unit.
    /// </summary>
    protected static UsbDevice Reconnect()
    {
        Manager.TryDeviceDisconnect();
        return Connect();
    }

    protected static void WaitFor(Func<bool> condition, int timeoutMs = 10000)
    {
        var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (DateTime.UtcNow < deadline)
        {
            try
            {
                if (condition())
                    return;
            }
            catch (InvalidOperationException)
            {
                // The device list was changed by a monitor report while being read; try again.
            }
            Thread.Sleep(20);
        }
        Assert.Fail("Timed out waiting for the unit.");
    }
}
