/*
 * Holds compressor or limiter settings for one channel and converts them between raw device shorts
 * and user-facing values. The constructor picks a get and a set command for an input compressor,
 * an output peak limiter or an output RMS limiter. ReadFeatureInfo fetches five raw values into
 * the _usb_ fields, ParseUsbToGui turns them into the public properties, and then the change event
 * fires. SetFeatureInfo goes the other way: ParseGuiToUSB clamps the properties and encodes them
 * into the same fields, which are then sent after the position. In both directions the change
 * event fires only when the device call succeeds.
 */
using GARTALIN.Core.Features;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;
using System;

namespace GARTALIN.Core.Features.USB
{
    public class UsbCompressorLimiter : ICompressorLimiter
    {
        #region Helpers
        /// <summary>
        /// Raw value to attack. For example, 272 gives 272 / 272 + 0.1 = 1.1.
        /// </summary>
        private static double AttackShortToDouble(short usb_value)
        {
            return usb_value / 272.0 + 0.1;
        }
        private static short AttackDoubleToShort(double gui_value)
        {
            // Inverse of the conversion above, clamped to the non-negative short range.
            return (short)Math.Clamp((gui_value - 0.1) * 272.0, 0, 0x7FFF);
        }
        private static double ReleaseShortToDouble(short usb_value)
        {
            // For example, a raw 547 gives 547 / 5.47 + 15 = 115, so raw 0 is the lowest release
            // of 15.
            return usb_value / 5.47 + 15;
        }
        private static short ReleaseDoubleToShort(double gui_value)
        {
            // Inverse of the release scale, so 115 gives (115 - 15) * 5.47 = 547; a release below
            // 15 clamps to raw 0.
            return (short)Math.Clamp((gui_value - 15) * 5.47, 0, 0x7FFF);
        }
        /// <summary>
        /// For example, a raw 16384 gives 32768 / 16384 = 2, so a 2:1 ratio.
        /// </summary>
        private static double RatioShortToDouble(int usb_value)
        {
            // A raw 0 gives a 1:1 ratio, and the ratio climbs steeply near the top: raw 32767
            // gives 32768.
            return 32768.0 / (32768.0 - usb_value);
        }
        private static short RatioDoubleToShort(double gui_value)
        {
            // For example, a ratio of 2 gives 0x8000 - 16384 = 16384, and a ratio of 1 gives 0.
            return (short)(0x8000 - (0x8000 / gui_value));
        }
        private static double ThresholdShortToDouble(int usb_value)
        {
            // Raw 0x7FFF is a threshold of 0, and each 256 raw steps is one unit; for example, raw
            // 30207 gives -2560 / 256 = -10.
            return (usb_value - 0x7FFF) / 256.0;
        }
        private static short ThresholdDoubleToShort(double gui_value)
        {
            // Inverse of the threshold scale, so -10 gives -2560 + 0x7FFF = 30207.
            return (short)((gui_value * 256) + 0x7FFF);

        }

        /// <summary>
        /// The RMS limiter uses its own attack and release scales, chosen in ParseUsbToGui and
        /// ParseGuiToUSB.
        /// </summary>
        private static double AttackRmsShortToDouble(short usb_value)
        {
            // For example, a raw 469 gives 469 / 4.69 + 7 = 107, so raw 0 is an RMS attack of 7.
            return usb_value / 4.69 + 7;
        }
        private static short AttackRmsDoubleToShort(double gui_value)
        {
            return (short)Math.Clamp((gui_value - 7) * 4.69, 0, 0x7FFF);
        }
        private static double ReleaseRmsShortToDouble(short usb_value)
        {
            return usb_value / 2.19 + 15;
        }

        private static short ReleaseRmsDoubleToShort(double gui_value)
        {
            return (short)Math.Clamp((gui_value - 15) * 2.19, 0, 0x7FFF);
        }
        #endregion

        /// <summary>
        /// Raw values from the last read or encode, shared by ParseUsbToGui and ParseGuiToUSB and
        /// sent as they are by SetFeatureInfo.
        /// </summary>
        private short _usb_atk;
        private short _usb_release;
        private short _usb_threshold;
        private short _usb_ratio;
        private short _usb_enable;
        private ICommunicationService _usb;
        private int _position;
        private bool _isOutput = false;
        private bool _isPeak = false;
        /// <summary>
        /// The command pair is fixed at construction, so the channel kind cannot change later.
        /// </summary>
        private DeviceProtocol _getProtocol;
        private DeviceProtocol _setProtocol;
        public event FeatureEventHandler? OnFeatureChanged;

        public string Name => "Input Compressor";
        public bool Enabled { get; set; }

        public double Threshold { get; set; }
        public double Ratio { get; set; }
        public double Attack { get; set; }
        public double Release { get; set; }

        public UsbCompressorLimiter(int position, ICommunicationService usb, bool isOutput = false, bool isPeak = false)
        {
            _position = position;
            _usb = usb;
            _isOutput = isOutput;
            _isPeak = isPeak;
            // Input compressor commands are the default; output channels use either the peak (LTD)
            // or the RMS command pair.
            _getProtocol = DeviceProtocol.USB_GETINCOMP;
            // isPeak has an effect only when isOutput is set; an input always uses the compressor
            // commands.
            if (isOutput)
                _getProtocol = isPeak ? DeviceProtocol.USB_GETOUTLIMITPEAK : DeviceProtocol.USB_GETOUTLIMITRMS;
            _setProtocol = DeviceProtocol.USB_SETINCOMP;

            if (isOutput)
                _setProtocol = isPeak ? DeviceProtocol.USB_SETOUTLIMITPEAK : DeviceProtocol.USB_SETOUTLIMITRMS;
        }

        public void ReadFeatureInfo()
        {
            if (!_usb.IsConnected())
                return;
            // The request holds only the channel position.
            var request = new short[] { (short)_position };
            // Reply order: enable, threshold, attack, release, ratio. The set request uses the
            // same order after the position.
            var reply = new short[5];
            if (_usb.SendMessageWithReply(_getProtocol, request, reply) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to read{(_isOutput ? "Output Limiter" : "Input Compressor")}settings", ErrorSeverity.Info);
                return;
            }
            _usb_enable = reply[0];
            _usb_threshold = reply[1];
            _usb_atk = reply[2];
            _usb_release = reply[3];
            _usb_ratio = reply[4];
            ParseUsbToGui();
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));

        }
        public void SetFeatureInfo(object? sender = null)
        {
            // This also writes the clamped values back into the public properties.
            ParseGuiToUSB();

            var request = new short[] { (short)_position, _usb_enable, _usb_threshold, _usb_atk, _usb_release, _usb_ratio };
            if (_usb.SendMessage(_setProtocol, request) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to set{(_isOutput ? "Output Limiter" : "Input Compressor")}settings", ErrorSeverity.Info);
                return;
            }
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
        }
        void ParseUsbToGui()
        {
            Enabled = _usb_enable != 0;
            Threshold = ThresholdShortToDouble(_usb_threshold);
            // Only an output RMS limiter uses the RMS scales; the input compressor and the peak
            // limiter share the other attack and release scales.
            Attack = _isOutput && !_isPeak ? AttackRmsShortToDouble(_usb_atk) : AttackShortToDouble(_usb_atk);
            Release = _isOutput && !_isPeak ? ReleaseRmsShortToDouble(_usb_release) : ReleaseShortToDouble(_usb_release);
            Ratio = RatioShortToDouble(_usb_ratio);
        }
        void ParseGuiToUSB()
        {
            // Threshold is capped at 0 so the threshold encoding stays no higher than 0x7FFF.
            Threshold = Math.Min(Threshold, 0.0);
            // An attack under the scale offset (0.1, or 7 for RMS) passes this clamp and then
            // encodes as raw 0.
            Attack = Math.Clamp(Attack, 0, 120);
            // The lower bound of 15 matches the offset of both release scales, so the smallest
            // release encodes as raw 0.
            Release = Math.Clamp(Release, 15, 6000);  // 15 to 6000
            // A ratio above 12 becomes 32768; RatioDoubleToShort then gives 0x8000 - 1 = 32767.
            Ratio = Ratio > 12 ? 32768 : Math.Clamp(Ratio, 1, 12);  // 1 to 12:1, but 32768 indicates infinity


            _usb_enable = (short)(Enabled ? 1 : 0);
            _usb_threshold = ThresholdDoubleToShort(Threshold);
            _usb_atk = _isOutput && !_isPeak ? AttackRmsDoubleToShort(Attack) : AttackDoubleToShort(Attack);
            _usb_release = _isOutput && !_isPeak ? ReleaseRmsDoubleToShort(Release) : ReleaseDoubleToShort(Release);
            // Output limiters always send 32767, whatever Ratio is set to.
            _usb_ratio = _isOutput ? (short)32767 : RatioDoubleToShort(Ratio);
        }

    }

}
