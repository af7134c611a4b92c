/*
 * Device backed by a USB communication service. The constructor attaches a USB firmware updater
 * and reads the firmware version. When the version is below the minimum, it sets UpdateRequired
 * and returns before registering any features or starting polling, leaving only the updater
 * usable. Otherwise it registers monitoring, switch, panel and source features plus two input and
 * two output channels, then starts polling. Name, manufacture date and reset are sent as
 * DeviceProtocol messages with short arrays, and the name is cached until it is set.
 */
using GARTALIN.Core.Features;
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Features.Interfaces;
using GARTALIN.Core.Features.USB;
using GARTALIN.Core.Services;
using GARTALIN.Core.Updater;
using GARTALIN.Helpers;
using Serilog;
using USB.Core.Devices;

namespace GARTALIN.Core.Devices
{
    public class UsbDevice : BaseDevice
    {
        protected DeviceFlashRange? _firmwareFlashPartition;
        private string _name = "";
        private const int EQ_INPUT_BANDNUM = 8;
        private const int EQ_OUTPUT_BANDNUM = 15; 

        public UsbDevice(ICommunicationService communicationService) : base(communicationService)
        {
            int numberInputs = 2;
            int numberOutputs = 2;
            
            // The cast requires _com to be a UsbService; any other ICommunicationService makes
            // construction throw InvalidCastException.
            FirmwareUpdater = new UsbFirmwareUpdater((UsbService) _com);

            // Called for its side effect of filling the _version cache used by the comparison
            // below.
            GetVersion();
            if (_version < Common.MZ140DX_MINIMUM_FIRMWARE_VERSION)
            {
                Log.Warning($"[Device] Firmware version is too old: ${_version}. Update required.");
                UpdateRequired = true;
                // Returning here leaves the registry empty, so GetFeature returns null, and
                // polling and disconnect calls iterate nothing.
                return;
            }
            InitialiseFeatures(numberInputs, numberOutputs);
            EnableAllPolling();
        }

        private void InitialiseFeatures(int numberInputs, int numberOutputs)
        {
            AddFeature(new UsbTemperatureMonitor(_com));
            AddFeature(new UsbDipSwitches(_com, numberOutputs));
            AddFeature(new UsbFrontPanelTest(_com));
            AddFeature(new UsbLevelMonitor(numberInputs, numberOutputs, _com));
            AddFeature(new UsbInputSource(_com, numberInputs));
            for (var i = 0; i < numberInputs; i++) AddFeature(CreateInputChannel(i));
            for (var i = 0; i < numberOutputs; i++) AddFeature(CreateOutputChannel(i));
        }

        private InputChannel CreateInputChannel(int position)
        {
            return new InputChannel.Builder(_com, position)
                .SetInputGain(new UsbInputGain(position, _com))
                .SetHighPassFilter(new UsbHighPassFilter(position, _com))
                .SetDelayPhase(new UsbDelayPhase(position, _com, false))
                .SetCompressor(new UsbCompressorLimiter(position, _com, false, false))
                .SetEQ(new UsbBiquadEqualiser(position, EQ_INPUT_BANDNUM, _com, false))
                .Build();
        }

        /// <summary>
        /// Output channels pass true where input channels pass false; the peak and RMS limiters
        /// differ only in their last argument.
        /// </summary>
        private OutputChannel CreateOutputChannel(int position)
        {
            return new OutputChannel.Builder(_com, position)
                .SetDelayPhase(new UsbDelayPhase(position, _com, true))
                .SetLimiterMode(new UsbLimiterMode(position, _com))
                .SetPeakLimiter(new UsbCompressorLimiter(position, _com, true, true))
                .SetRMSLimiter(new UsbCompressorLimiter(position, _com, true, false))
                .SetCrossover(new UsbCrossover(position, _com))
                .SetEQ(new UsbBiquadEqualiser(position, EQ_OUTPUT_BANDNUM, _com, true))
                .Build();
        }

        public override void SaveSettings()
        {
            throw new NotSupportedException();
        }

        public override void ResetToFactoryDefaults()
        {
            // Each failed reset is reported separately, and the restart is still sent whatever the
            // outcome.
            if (_com.SendMessage(DeviceProtocol.USB_RESETUSERSETTINGS) != MessageStatus.Success)
                ErrorManager.Report("Failed to reset user settings.");
            if (_com.SendMessage(DeviceProtocol.USB_RESETEQSETTINGS) != MessageStatus.Success)
                ErrorManager.Report("Failed to reset EQ settings.");
            SendRestart();
        }

        public override void SendRestart()
        {
            // Polling is stopped before the restart command is sent.
            Disconnect();
            _com.SendRestart();
        }

        public override string GetDeviceName()
        {
            // An empty _name means the name is not read yet, or SetDeviceName cleared it.
            if (string.IsNullOrEmpty(_name))
            {
                var reply = new short[16];
                var chars = new char[16];
                if (_com.SendMessageWithReply(DeviceProtocol.USB_GETDEVICENAME, reply) != MessageStatus.Success)
                    return "Could not get device name.";
                // Sixteen shorts make 32 bytes, which become 16 UTF-16 chars; padding from
                // SetDeviceName stays in the returned string.
                Buffer.BlockCopy(reply, 0, chars, 0, chars.Length * 2);
                _name = new string(chars);
            }

            return _name;
        }

        public override bool SetDeviceName(string deviceName)
        {
            if (!_com.IsConnected()) return false;
            var size = 16;
            var chars = new short[size];
            // Pads or truncates the name to exactly 16 chars: "Amp" gains 13 trailing spaces, and
            // a 20-char name keeps its first 16. Each char then fills one short.
            Buffer.BlockCopy(deviceName.PadRight(size).Substring(0, size).ToCharArray(), 0, chars, 0, chars.Length * 2);
            if (_com.SendMessage(DeviceProtocol.USB_SETDEVICENAME, chars) != MessageStatus.Success) return false;
            // Clears the cache so the next GetDeviceName reads the stored name back from the
            // device.
            _name = "";
            return true;
        }

        public override DateTime GetManufactureDate()
        {
            // DateTime.MinValue stands for no date when disconnected, on failure, or when the
            // stored year or month is zero.
            if (!_com.IsConnected()) return DateTime.MinValue;
            var reply = new short[2];
            if (_com.SendMessageWithReply(DeviceProtocol.USB_GETMANUDATE, reply) != MessageStatus.Success ||
                reply[0] == 0 || reply[1] == 0) return DateTime.MinValue;
            // Only year and month are stored, so the day is always 1; a month outside 1–12 makes
            // the DateTime constructor throw.
            return new DateTime(reply[0], reply[1], 1);
        }

        public override bool SetManufactureDate(DateTime manufactureDate)
        {
            if (!_com.IsConnected()) return false;
            var param = new short[2];
            // Day and time are dropped, and only the year and month are sent.
            param[0] = (short) manufactureDate.Year;
            param[1] = (short) manufactureDate.Month;
            if (_com.SendMessage(DeviceProtocol.USB_SETMANUDATE, param) != MessageStatus.Success) return false;
            return true;
        }
    }
}
