/*
 * Talks to the unit through the shared USBDeviceManager singleton. Each request sends a protocol
 * code, optionally with parameters, then reads the reply status and, for reply calls, the reply
 * data. A static lock keeps each such send-and-read pair together across instances. Calls on a
 * disconnected service return NoDevice, -1 or "No Device" instead of throwing, and the manager's
 * DeviceDisconnected event clears the connected flag.
 */
using USB.Core;
using USB.Core.Devices;
using USB.Core.Enums;

namespace GARTALIN.Core.Services
{

    public class UsbService : ICommunicationService
    {
        /// <summary>
        /// Static, so requests made through the locked methods of different instances don't
        /// interleave; Monitor locks are reentrant, so the nested locks in GetMessageStatus and
        /// GetReply don't block the holding thread.
        /// </summary>
        static readonly object _lock = new();

        private USBDeviceManager _usbManager;
        private bool _isConnected;
        private int _deviceIndex = -1;
        private string _deviceSerialNumber = string.Empty;

        public UsbService()
        {
            _usbManager = USBDeviceManager.Instance;
            // Subscribes to the shared manager, so a disconnect it reports marks this service
            // disconnected.
            _usbManager.DeviceDisconnected += DeviceDisconnected;
        }

        public bool ConnectToDevice(int index)
        {
            try
            {
                // Exceptions from the manager are reported and turned into false, and a connect
                // that leaves CurrentDevice null also fails.
                _usbManager.ConnectToDevice(index);

                if (_usbManager.CurrentDevice == null)
                {
                    return false;
                }
                _deviceIndex = index;
                // Clears the cached serial so GetSerialNumber asks the newly opened unit.
                _deviceSerialNumber = string.Empty;
                _isConnected = true;
            }
            catch(Exception ex)
            {
                Helpers.ErrorManager.Report(ex, "[USB] Error connecting to device");
                return false;
            }
            return true;
        }

        public bool IsConnected() => _isConnected;

        public void DeviceDisconnected() => _isConnected = false;

        public int GetFirmwareVersion()
        {
            if (!_isConnected)
                return -1;
            lock (_lock)
            {
                SendMessage(DeviceProtocol.USB_GETVERSION);
                short[] reply = new short[2];
                if (GetReply(reply) != MessageStatus.Success)
                {
                    Helpers.ErrorManager.Report("[USB] Failed to get Firmware Version.");
                    return -1;
                }
                // The unit replies [major, minor]; packed as major<<16 | minor<<8 (build 0), as
                // BaseDevice.GetVersion unpacks it. For example, 0 and 13 give 0.13.0.
                return (reply[0] << 16) | (reply[1] << 8);
            }
        }

        public string GetSerialNumber()
        {
            // Works only while the stored index is still present in the manager's device table.
            if (_isConnected && _usbManager.AvailableDevices.TryGetValue(_deviceIndex, out var usbDeviceInfo))
            {
                // The cached serial is returned without asking the device; a connect or
                // SetSerialNumber clears this cache.
                if(!string.IsNullOrEmpty(_deviceSerialNumber))
                    return _deviceSerialNumber;

                short[] reply = new short[32];

                if (SendMessageWithReply(DeviceProtocol.USB_GETSERIAL, reply) != MessageStatus.Success)
                {
                    Helpers.ErrorManager.Report("[USB] Failed to get Serial Number.");
                    // The failure text is returned but not cached, so the next call asks again.
                    return "No Device";
                }
                char[] chars = new char[32];
                // Copies 64 bytes, so 32 shorts become 32 UTF-16 chars; a 10-char serial leaves 22
                // NULs, which TrimEnd removes.
                Buffer.BlockCopy(reply, 0, chars, 0, (reply.Length * 2));
                _deviceSerialNumber = new string(chars).TrimEnd('\0');
                return _deviceSerialNumber;
            }
            return "No Device";
        }
        
        public bool SetSerialNumber(string serialNumber)
        {
            if (!_isConnected)
                return false;

            var param = new short[32];
            // Copies UTF-16 bytes for at most 32 chars, so a longer serial is cut to its first 32
            // and a shorter one leaves the zero-filled rest as padding.
            Buffer.BlockCopy(serialNumber.ToCharArray(), 0, param, 0, (Math.Min(serialNumber.Length, param.Length) * 2));
            if (SendMessage(DeviceProtocol.USB_SETSERIAL, param) != MessageStatus.Success)
                return false;
            _deviceSerialNumber = string.Empty;
            // Sends a reset after the write without checking its status, so true means only that
            // the serial write succeeded.
            SendMessage(DeviceProtocol.USB_RESET);
            return true;
        }

        #region SendMessages
        public MessageStatus SendMessage(DeviceProtocol protocol)
        {
            if (!_isConnected)
                return MessageStatus.NoDevice;
            lock (_lock)
            {
                // Both send overloads return only the RPC status; callers that need data use the
                // WithReply forms.
                _usbManager.SendProctocol((int)protocol);
                return GetMessageStatus();
            }
        }

        public MessageStatus SendMessage(DeviceProtocol protocol, short[] param)
        {
            if (!_isConnected)
                return MessageStatus.NoDevice;
            lock (_lock)
            {

                _usbManager.SendProctocol((int)protocol, param);
                return GetMessageStatus();
            }
        }

        public MessageStatus SendMessageWithReply(DeviceProtocol protocol, short[] reply)
        {
            if(!_isConnected)
                return MessageStatus.NoDevice;
            lock (_lock)
            {

                _usbManager.SendProctocol((int)protocol);
                return GetReply(reply);
            }
        }

        public MessageStatus SendMessageWithReply(DeviceProtocol protocol, short[] param, short[] reply)
        {
            if (!_isConnected)
                return MessageStatus.NoDevice;
            lock (_lock)
            {

                _usbManager.SendProctocol((int)protocol, param);
                return GetReply(reply);
            }
        }
        /// <summary>
        /// Any status other than OK is reported and mapped to InvalidReply.
        /// </summary>
        MessageStatus GetMessageStatus()
        {
            if (!_isConnected)
                return MessageStatus.NoDevice;
            lock (_lock)
            {
                var status = MessageStatus.Success;
                var rpcStatus = _usbManager.GetReplyStatus();
                if (rpcStatus != Status.OK)
                {
                    Helpers.ErrorManager.Report($"[USB] Invalide RPC response {rpcStatus}");
                    status = MessageStatus.InvalidReply;
                }
                return status;
            }
        }

        MessageStatus GetReply(short[] reply)
        {
            if (!_isConnected)
                return MessageStatus.NoDevice;

            lock (_lock)
            {
                var status = GetMessageStatus();
                if (status != MessageStatus.Success)
                {
                    return status;
                }
                // Reached only after an OK status, and a failed data read becomes UnknownError.
                if (!_usbManager.GetReply(reply))
                {
                    status = MessageStatus.UnknownError;
                }
                return status;
            }
        }

        public void SendRestart()
        {
            if (!_isConnected)
                return;

            lock (_lock)
            {
                _usbManager.SendProctocol((int)DeviceProtocol.USB_RESET);
                // Marked disconnected right after sending, without reading any reply status.
                _isConnected = false;
            }
        }

        public void StartFirmwareUpdate(string filePath, Action<IProgramUpdateInfo> progressUpdate)
        {
            // A disconnected service returns silently and raises no progress callback.
            if (!_isConnected)
                return;

            _usbManager.StartFirmwareUpdate(filePath, progressUpdate);
        }
        #endregion
    }
}
