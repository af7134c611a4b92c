/*
 * Watches the USB bus for units with the app's vendor and product id and turns their presence into
 * device lists for subscribers. Monitor events set a presence flag and forward the current list,
 * which is null whenever no valid unit is present. Connecting looks up a serial in the USB
 * manager's refreshed table and wraps a freshly connected UsbService in a device object.
 */
using Serilog;
using USB.Core;

namespace GARTALIN.Core.Services
{
    internal class ConnectionService
    {
        private USBDeviceManager _usbManager = null!;
        private UsbMonitor _usbMonitor = null!;

        private bool _running;
        private bool _hasValidDevicePresent;

        public event Action<List<string[]>?>? OnDevicesChanged;

        public ConnectionService()
        {
            ushort[] productIds =  { (ushort)Common.USB_MZ_ID };
            _usbManager = USBDeviceManager.Instance;
            _usbMonitor = new UsbMonitor((ushort)Common.USB_VENDOR_ID, productIds);
        }

        private void UsbMon_OnDeviceChanged(bool validDeviceFound)
        {
            Log.Debug("[ConServ] Device List Changed");
            _hasValidDevicePresent = validDeviceFound;
            OnDevicesChanged?.Invoke(GetDeviceListStrings());

        }

        public void StartConnectionService()
        {
            // Guards against subscribing the handler twice.
            if (_running)
                return;

            _running = true;
            _usbMonitor.OnDeviceChanged += UsbMon_OnDeviceChanged;
            _usbMonitor.StartMonitor();
        }

        public void StopConnectionService()
        {
            _usbMonitor.StopMonitoring();
            _usbMonitor.OnDeviceChanged -= UsbMon_OnDeviceChanged;
            _running = false;
        }

        public bool IsServiceRunning()
        {
            return _running;
        }

        public List<string[]>? GetDeviceListStrings()
        {
            if (!_hasValidDevicePresent)
                return null;
            
            return _usbMonitor.GetValidDeviceStrings();

        }

        public Devices.UsbDevice? ConnectToDevice(string serialNumber)
        {
            // Refreshes first so a unit plugged in since the last scan can be matched; the table's
            // key is the index the private overload connects by.
            _usbManager.RefreshDevices();
            foreach (var item in _usbManager.AvailableDevices)
            {
                Log.Debug($"[CS] Device: {item.Key} {item.Value.Name} : {item.Value.SerialNumber}");
                if (item.Value.SerialNumber == serialNumber)
                {
                    return ConnectToDevice(item.Key);
                }
            }
            Helpers.ErrorManager.Report("[ConServ] Failed to connect to device! " + serialNumber, Helpers.ErrorSeverity.Error);
            return null;
        }

        private Devices.UsbDevice? ConnectToDevice(int index)
        {
            // Each connection gets its own UsbService, and null means the link failed to open.
            var com = new UsbService();
            if (com.ConnectToDevice(index))
            {
                return new(com);
            }
            return null;
        }

        /// <summary>
        /// Restarting the monitor and raising a null list tells subscribers no unit is present
        /// until the monitor reports again.
        /// </summary>
        public void DisconnectDevice()
        {
            _usbManager.DisconnectDevice();
            _usbMonitor.StopMonitoring();
            _usbMonitor.StartMonitor();
            _hasValidDevicePresent = false;
            OnDevicesChanged?.Invoke(null);
        }
    }
}
