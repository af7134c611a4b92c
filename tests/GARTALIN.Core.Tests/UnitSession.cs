using System.Collections.Concurrent;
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
    private static readonly ReportQueue Reports = new();

    protected static DeviceManager Manager { get; } = MakeManager();

    /// <summary>
    /// The USB monitor reports through the context current where it is made: here, a queue that
    /// WaitFor runs, as the program's UI thread runs the reports between its own work.
    /// </summary>
    private static DeviceManager MakeManager()
    {
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(Reports);
        try
        {
            return DeviceManager.Instance;
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    private sealed class ReportQueue : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback Callback, object? State)> _queue = new();

        public override void Post(SendOrPostCallback d, object? state) => _queue.Enqueue((d, state));

        public void RunAll()
        {
            while (_queue.TryDequeue(out var report))
                report.Callback(report.State);
        }
    }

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
            Reports.RunAll();
            if (condition())
                return;
            Thread.Sleep(20);
        }
        Assert.Fail("Timed out waiting for the unit.");
    }
}
