// Stand-in for the maker's USB.Core library (not available here): watches the (simulated) bus for
// units with the given vendor and product ids. It reports from its own background thread: the state
// at start, shortly after StartMonitor returns, then every arrival and removal in order.
using System.Collections.Concurrent;
using USB.Core.Devices;

namespace USB.Core;

public class UsbMonitor
{
    private const int START_REPORT_DELAY_MS = 50;

    private readonly ushort _vendorId;
    private readonly ushort[] _productIds;
    private readonly object _lock = new();
    private BlockingCollection<bool>? _changes;
    private CancellationTokenSource? _cts;

    /// <summary>
    /// Raised with true when at least one matching unit is present.
    /// </summary>
    public event Action<bool>? OnDeviceChanged;

    public UsbMonitor(ushort vendorId, ushort[] productIds)
    {
        _vendorId = vendorId;
        _productIds = productIds;
    }

    public void StartMonitor()
    {
        lock (_lock)
        {
            if (_cts != null)
                return;
            _cts = new CancellationTokenSource();
            _changes = new BlockingCollection<bool>();
            var changes = _changes;
            var token = _cts.Token;
            SimulatedUnit.BusChanged += OnBusChanged;
            var thread = new Thread(() => Run(changes, token)) { IsBackground = true, Name = "UsbMonitor" };
            thread.Start();
        }
    }

    public void StopMonitoring()
    {
        lock (_lock)
        {
            if (_cts == null)
                return;
            SimulatedUnit.BusChanged -= OnBusChanged;
            _cts.Cancel();
            _changes?.CompleteAdding();
            _cts = null;
            _changes = null;
        }
    }

    public List<string[]> GetValidDeviceStrings()
    {
        var list = new List<string[]>();
        if (SimulatedUnit.Online && IsMatch(SimulatedUnit.VENDOR_ID, SimulatedUnit.PRODUCT_ID))
        {
            list.Add([SimulatedUnit.MANUFACTURER, SimulatedUnit.PRODUCT, SimulatedUnit.Serial]);
        }
        return list;
    }

    private bool IsMatch(ushort vendorId, ushort productId) => vendorId == _vendorId && _productIds.Contains(productId);

    private bool AnyValidDevice() => GetValidDeviceStrings().Count > 0;

    private void OnBusChanged()
    {
        lock (_lock)
        {
            if (_changes != null && !_changes.IsAddingCompleted)
                _changes.Add(AnyValidDevice());
        }
    }

    private void Run(BlockingCollection<bool> changes, CancellationToken token)
    {
        try
        {
            Thread.Sleep(START_REPORT_DELAY_MS);
            if (token.IsCancellationRequested)
                return;
            OnDeviceChanged?.Invoke(AnyValidDevice());
            foreach (bool present in changes.GetConsumingEnumerable(token))
            {
                OnDeviceChanged?.Invoke(present);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }
}
