// Stand-in for the maker's USB.Core library (not available here): watches the (simulated) bus for
// units with the given vendor and product ids. It reports on the thread that created it (through
// that thread's SynchronizationContext, as a window message would arrive): the state at start, just
// after StartMonitor returns, then once for every arrival and removal. Each report gives the bus as
// it is when the report runs, so a report still queued cannot undo a later change.
using USB.Core.Devices;

namespace USB.Core;

public class UsbMonitor
{
    private readonly ushort _vendorId;
    private readonly ushort[] _productIds;
    private readonly SynchronizationContext? _context = SynchronizationContext.Current;
    private readonly object _lock = new();
    private readonly object _reportLock = new();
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
            SimulatedUnit.BusChanged += OnBusChanged;
        }
        OnBusChanged();
    }

    public void StopMonitoring()
    {
        lock (_lock)
        {
            if (_cts == null)
                return;
            SimulatedUnit.BusChanged -= OnBusChanged;
            _cts.Cancel();
            _cts = null;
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
        CancellationToken token;
        lock (_lock)
        {
            if (_cts == null)
                return;
            token = _cts.Token;
        }
        // One report at a time, where the context (or, without one, the thread pool) has several threads.
        void Report(object? _)
        {
            lock (_reportLock)
            {
                if (!token.IsCancellationRequested)
                    OnDeviceChanged?.Invoke(AnyValidDevice());
            }
        }
        if (_context != null)
            _context.Post(Report, null);
        else
            ThreadPool.QueueUserWorkItem(Report);
    }
}
