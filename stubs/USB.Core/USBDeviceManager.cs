// Stand-in for the maker's USB.Core library (not available here): the USB device manager, talking to
// the simulated unit (Devices/SimulatedUnit.cs) instead of a real amplifier. Only the members
// GARTALIN.Core calls.
using USB.Core.Devices;
using USB.Core.Enums;

namespace USB.Core;

public class USBDeviceManager
{
    private static readonly Lazy<USBDeviceManager> _instance = new(() => new USBDeviceManager());
    public static USBDeviceManager Instance => _instance.Value;

    private readonly object _lock = new();
    private Status _lastStatus = Status.NoDevice;
    private short[]? _lastReply;

    /// <summary>
    /// Raised when the connected unit goes away: disconnected, unplugged or rebooting.
    /// </summary>
    public event Action? DeviceDisconnected;

    /// <summary>
    /// Matching units by index; replaced as a whole by RefreshDevices.
    /// </summary>
    public IReadOnlyDictionary<int, UsbDeviceInfo> AvailableDevices { get; private set; } = new Dictionary<int, UsbDeviceInfo>();

    public UsbDeviceInfo? CurrentDevice { get; private set; }

    private USBDeviceManager()
    {
        SimulatedUnit.BusChanged += OnBusChanged;
        RefreshDevices();
    }

    public void RefreshDevices()
    {
        var devices = new Dictionary<int, UsbDeviceInfo>();
        if (SimulatedUnit.Online)
        {
            devices[0] = DescribeUnit();
        }
        AvailableDevices = devices;
    }

    public void ConnectToDevice(int index)
    {
        lock (_lock)
        {
            if (!AvailableDevices.TryGetValue(index, out var info) || !SimulatedUnit.Online)
                throw new InvalidOperationException($"No USB device at index {index}.");
            CurrentDevice = info;
            _lastStatus = Status.OK;
            _lastReply = null;
        }
    }

    public void DisconnectDevice()
    {
        lock (_lock)
        {
            if (CurrentDevice == null)
                return;
            CurrentDevice = null;
        }
        DeviceDisconnected?.Invoke();
    }

    public void SendProctocol(int protocol) => SendProctocol(protocol, []);

    public void SendProctocol(int protocol, short[] param)
    {
        lock (_lock)
        {
            if (CurrentDevice == null)
            {
                _lastStatus = Status.NoDevice;
                _lastReply = null;
                return;
            }
            (_lastStatus, _lastReply) = SimulatedUnit.Execute(protocol, param);
        }
    }

    public Status GetReplyStatus()
    {
        lock (_lock) return _lastStatus;
    }

    /// <summary>
    /// Copies the last reply into the caller's buffer (as much as fits).
    /// </summary>
    public bool GetReply(short[] reply)
    {
        lock (_lock)
        {
            if (_lastReply == null)
                return false;
            Array.Copy(_lastReply, reply, Math.Min(_lastReply.Length, reply.Length));
            return true;
        }
    }

    /// <summary>
    /// Flashes the file to the connected unit; blocks until done and throws on failure.
    /// </summary>
    public void StartFirmwareUpdate(string filePath, Action<IProgramUpdateInfo> progressUpdate)
    {
        if (CurrentDevice == null)
            throw new InvalidOperationException("No USB device connected.");
        SimulatedUnit.Flash(filePath, progressUpdate);
    }

    private static UsbDeviceInfo DescribeUnit() => new()
    {
        Name = SimulatedUnit.PRODUCT,
        SerialNumber = SimulatedUnit.Serial,
    };

    private void OnBusChanged()
    {
        RefreshDevices();
        lock (_lock)
        {
            if (CurrentDevice == null || SimulatedUnit.Online)
                return;
            CurrentDevice = null;
        }
        DeviceDisconnected?.Invoke();
    }
}
