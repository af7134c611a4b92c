/*
 * Simulated link for the demo unit. Every send records its protocol and a stored reply, which is
 * the given parameters or 1, 2, 3 when none are given. Reading a reply copies that array back, so
 * parameters echo, except under the custom protocol, which writes 0x45 into the first slot.
 * Firmware, serial-read and send calls throw InvalidOperationException when not connected.
 */
namespace GARTALIN.Core.Services
{

    public class DemoComService : ICommunicationService
    {
        /// <summary>
        /// Keyed by protocol, so each protocol keeps only its most recent parameters.
        /// </summary>
        readonly Dictionary<DeviceProtocol, short[]> _responses = new();
        DeviceProtocol _lastSentProtocol = DeviceProtocol.USBRPCPROTO_CUSTOM;

        private bool _isConnected;

        private string _serialNumber = "DEMO--123456789--DEMO--123456789";

        public bool ConnectToDevice(int _)
        {
            _isConnected = true;
            return true;
        }

        public bool IsConnected() => _isConnected;

        public void DeviceDisconnected() => _isConnected = false;

        public int GetFirmwareVersion()
        {
            if (!_isConnected)
                throw new InvalidOperationException("Device not connected");

            return 101;
        }

        public string GetSerialNumber()
        {
            if (!_isConnected)
                throw new InvalidOperationException("Device not connected");
            return _serialNumber;
        }

        public bool SetSerialNumber(string serialNumber)
        {
            if (!_isConnected)
                return false;
            _serialNumber = serialNumber;
            return true;
        }

        MessageStatus GetReply(short[] reply)
        {
            if (!_isConnected)
                throw new InvalidOperationException("Device not connected");

            if(_lastSentProtocol == DeviceProtocol.USBRPCPROTO_CUSTOM)
            {
                reply[0] = 0x45;
            }
            else
            {
                // Copies only as many entries as both arrays hold, so parameters [5, 6] into a
                // four-slot reply give [5, 6] and leave two slots untouched; a null param stored
                // earlier skips the copy.
                var response = _responses[_lastSentProtocol];
                if (response != null && reply != null)
                    Array.Copy(response, reply, Math.Min(response.Length, reply.Length));
            }
            return MessageStatus.Success;
        }

        #region SendMessages
        public MessageStatus SendMessage(DeviceProtocol protocol)
        {
            if (!_isConnected)
                throw new InvalidOperationException("Cannot Send Message. Device not connected");

            _lastSentProtocol = protocol;
            _responses[protocol] = [0x01, 0x02, 0x03];

            return MessageStatus.Success;
        }

        public MessageStatus SendMessage(DeviceProtocol protocol, short[] param)
        {
            if (!_isConnected)
                throw new InvalidOperationException("Cannot Send Message. Device not connected");

            _lastSentProtocol = protocol;
            _responses[protocol] = param;

            return MessageStatus.Success;
        }

        public MessageStatus SendMessageWithReply(DeviceProtocol protocol, short[] reply)
        {
            SendMessage(protocol);
            return GetReply(reply);
        }

        public MessageStatus SendMessageWithReply(DeviceProtocol protocol, short[] param, short[] reply)
        {
            SendMessage(protocol, param);
            return GetReply(reply);
        }

        /// <summary>
        /// A restart drops the link, so later sends throw until ConnectToDevice is called again.
        /// </summary>
        public void SendRestart() => DeviceDisconnected();
        #endregion
    }

}
