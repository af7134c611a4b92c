/*
 * Process-wide holder of the connected unit and of the detected-unit list. Creating it starts the
 * USB connection service, whose list callback rebuilds AvailableDevices, drops CurrentDevice if
 * its serial has vanished, and then raises OnListChanged. Connecting picks a listed entry by index
 * and asks the service for the unit with that serial, and connection changes are raised through
 * OnConnectionChanged.
 */
using System.Collections.ObjectModel;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Services;
using Serilog;

namespace GARTALIN.Core
{
    public class DeviceManager
    {
        public IDevice? CurrentDevice;

        public ObservableCollection<AvailableDeviceInfo> AvailableDevices { get; set; }
        
        public event Action? OnListChanged;
        public event Action<bool, IDevice?>? OnConnectionChanged;

        ConnectionService _connectionService;

        public DeviceManager()
        {
            Log.Information("[DM] Loading");

            AvailableDevices = [];
            _connectionService = new();
            _connectionService.OnDevicesChanged += DeviceListChanged;
            _connectionService.StartConnectionService();

            Log.Information("[DM] Loaded");
        }


        public void DeviceListChanged(List<string[]>? deviceList)
        {
            AvailableDevices.Clear();
            // Each array is read as manufacturer, product, serial; a null list leaves the
            // collection empty.
            deviceList?.ForEach(item =>
            {
                AvailableDevices.Add(new AvailableDeviceInfo() { Manufacturer = item[0], Product = item[1], Serial = item[2] });
            });

            // Runs before OnListChanged, so listeners see a dropped device's
            // OnConnectionChanged(false) before the list update.
            CheckCurrentDeviceIsStillConnected();
            OnListChanged?.Invoke();
        }

        private void CheckCurrentDeviceIsStillConnected()
        {
            if (CurrentDevice == null)
                return;

            // A demo device isn't matched against the USB list, so list changes never drop it.
            if (CurrentDevice is DemoDevice)
                return;

            foreach (var device in AvailableDevices)
            {

                if (device.Serial == CurrentDevice.GetSerialNumber())
                    return;
            }
            OnDeviceDisconnected();
        }

        public List<string[]>? GetCurrentDeviceList() => _connectionService.GetDeviceListStrings();

        public void ConnectDemoDevice()
        {
            CurrentDevice = new DemoDevice(new DemoComService());
            OnConnectionChanged?.Invoke(true, CurrentDevice);
        }

        public void ConnectToDeviceAtIndex(int index)
        {
            if (index >= AvailableDevices.Count)
                return;

            // A failed connection leaves CurrentDevice null and raises no event.
            CurrentDevice = _connectionService.ConnectToDevice(AvailableDevices[index].Serial);
            if (CurrentDevice != null)
            {
                OnConnectionChanged?.Invoke(true, CurrentDevice);
            }
        }

        private void OnDeviceDisconnected()
        {
            CurrentDevice?.Disconnect();
            CurrentDevice = null;
            OnConnectionChanged?.Invoke(false, null);
        }

        public void TryDeviceDisconnect()
        {
            if (CurrentDevice == null)
                return;

            // This raises a null device list, which runs DeviceListChanged and may clear
            // CurrentDevice before the next lines; hence the null-conditional calls.
            _connectionService.DisconnectDevice();
            
            CurrentDevice?.Disconnect();
            OnDeviceDisconnected();
        }

        /// <summary>
        /// Lazy's default mode builds one instance even under concurrent first access, and that
        /// first access starts USB monitoring.
        /// </summary>
        private static readonly Lazy<DeviceManager> _instance = new(() => new DeviceManager());

        public static DeviceManager Instance => _instance.Value;
    }
}
