/*
 * Mirrors an output crossover made of high-pass and low-pass biquad bands, exchanged with the
 * device as one block per position. ReadFeatureInfo fetches a 31-short reply, and ParseUsbData
 * rebuilds the four bands and derives frequencies, enable flags and single-slope mode from them.
 * SetFeatureInfo goes the other way: it regenerates the bands from the type and frequency
 * properties through BiquadCrossover, and CreateUsbData sends the header plus every band. The
 * stored filter types are shared by both directions, while the public type getters report None for
 * a disabled side.
 */
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;
using System.Collections.Generic;
using System.Linq;

namespace GARTALIN.Core.Features.USB
{
    public class UsbCrossover : ICrossover, IEQBandHolder
    {
        /// <summary>
        /// Three header shorts (enable, high-pass type, low-pass type) plus four bands of seven
        /// shorts each: 3 + 4 × 7 = 31.
        /// </summary>
        private static readonly int _usbPacketLength = 31;
        private ICommunicationService _usb;
        private bool _enabled = true;
        private int _position;
        private CrossOverType _highPassType;
        private CrossOverType _lowPassType;

        public event FeatureEventHandler? OnFeatureChanged;
        public string Name => "Usb Crossover";
        public bool Enabled => HpfEnabled || LpfEnabled;
        public bool HpfEnabled { get; set; }
        public bool LpfEnabled { get; set; }
        public bool SingleSlope { get; set; }
        public bool SingleSlopeIsHighPass { get; set; }

        public float HighPassFrequency { get; set; }
        public CrossOverType HighPassType
        {
            get
            {
                if (!HpfEnabled)
                    return CrossOverType.None;
                return _highPassType;
            }
            set => _highPassType = value;
        }
        public float LowPassFrequency { get; set; }
        public CrossOverType LowPassType
        {
            get
            {
                if (!LpfEnabled)
                    return CrossOverType.None;
                return _lowPassType;
            }
            set => _lowPassType = value;
        }

        public List<EQBand> Bands { get; set; }

        public UsbCrossover(int position, ICommunicationService usb)
        {
            _usb = usb;
            _position = position;
            Bands = new List<EQBand>();

        }

        /// <summary>
        /// Only logs; band changes reach the device when SetFeatureInfo regenerates and sends all
        /// bands.
        /// </summary>
        public void UpdateEQ(object sender, int bandIndex)
        {
            Log.Information($"Updating Xover {_position} : Band [{bandIndex}] --> Sender {sender}");
        }

        public void ReadFeatureInfo()
        {
            if (!_usb.IsConnected())
                return;

            var request = new short[] { (short)_position };
            var reply = new short[_usbPacketLength];

            if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETEQ_OUTXOVER, request, reply) != MessageStatus.Success)
            {
                ErrorManager.Report("Failed to get Crossover settings at position " + _position, ErrorSeverity.Info);
                return;
            }

            ParseUsbData(reply);
            Log.Information($"[Crossover] Read CH {_position} : Enabled [{Enabled}], HPF [{HighPassFrequency}], LPF [{LowPassFrequency}]");
            Log.Information($"[Crossover] HPF Type [{HighPassType}], LPF Type [{LowPassType}]");
            Log.Information($"[Crossover] HPF Enabled [{HpfEnabled}], LPF Enabled [{LpfEnabled}]");
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
        }


        private void ParseUsbData(short[] reply)
        {
            Bands.Clear();
            var position = 0;
            // Only the low nibble of the first short counts toward the device's enable state; it
            // is kept in _enabled to compare against the flags derived further down.
            _enabled = (reply[position++] & 0x0f) != 0;
            _highPassType = (CrossOverType)reply[position++];
            _lowPassType = (CrossOverType)reply[position++];

            for (int i = 0; i < 4; i++)
            {

                var usbBand = new UsbBand();
                // Bands sit at offsets 3, 10, 17 and 24, each read as a seven-short slice.
                usbBand.ParseUsbBand(reply[position..(position + 7)]);
                if (usbBand.Q < 0.1f)
                    usbBand.Q = 0.1f; // Ensure Q is not zero to avoid division by zero in GUI
                if (usbBand.Gain != 0)
                    usbBand.Gain = 0f; // Gain is not used for crossover filters, set to 0
                Bands.Add(new EQBand(usbBand, this, i));
                position += 7;
            }
            SingleSlope = false;
            SingleSlopeIsHighPass = false;
            // When the high-pass type maps to more than two bands, the four bands form one slope,
            // and the first band's type tells whether that slope is high-pass or low-pass.
            if (BiquadCrossover.OrderBandMap[_highPassType].numBands > 2)
            {
                SingleSlope = true;
                if (Bands[0].Type == EQType.HighPass)
                {
                    SingleSlopeIsHighPass = true;
                }
            }
            // In two-slope mode bands 0–1 are the high-pass and 2–3 the low-pass, so the
            // frequencies come from bands 0 and 2.
            HighPassFrequency = Bands[0].Frequency;
            LowPassFrequency = Bands[2].Frequency;
            HpfEnabled = _highPassType != CrossOverType.None;
            LpfEnabled = _lowPassType != CrossOverType.None;
            // Enabled is HpfEnabled || LpfEnabled, so this warning means the device's enable
            // nibble disagrees with its filter types, e.g. a nibble of 0 while a high-pass type is
            // set.
            if (_enabled != Enabled)
            {
                Log.Warning($"[Crossover]  Crossover read back state is incorrect: {_enabled} != {Enabled}");
            }

        }
        private void CreateUsbData()
        {
            var usbData = new short[4];
            var position = 0;
            usbData[position++] = (short)_position;
            usbData[position++] = (short)(Enabled ? 1 : 0);
            // The getters return None for a disabled side, so a disabled filter's type is sent as
            // None even though its stored type is kept.
            usbData[position++] = (short)HighPassType;
            usbData[position++] = (short)LowPassType;
            foreach (var band in Bands)
            {
                var usbBand = UsbBand.GetUsbDataFromEQBand(band);
                usbData = usbData.Concat(usbBand).ToArray();
            }
            if (_usb.SendMessage(DeviceProtocol.USB_SETEQ_OUTXOVER, usbData) != MessageStatus.Success)
            {
                ErrorManager.Report("Failed to set Crossover settings at position " + _position, ErrorSeverity.Info);
                return;
            }
        }

        public void SetFeatureInfo(object sender = null)
        {
            Log.Information($"[Crossover] Setting crossover at {_position} from => {sender}");
            Bands.Clear();
            // An enabled side whose stored type is None gets BW12 as a default, so the band
            // generators never receive None for a side that is on.
            if (HpfEnabled && HighPassType == CrossOverType.None)
                HighPassType = CrossOverType.BW12;
            if (LpfEnabled && LowPassType == CrossOverType.None)
                LowPassType = CrossOverType.BW12;

            if (SingleSlope)
            {
                var highPassBands = BiquadCrossover.GenerateHighPass(HighPassType, HighPassFrequency);
                var lowPassBands = BiquadCrossover.GenerateLowPass(HighPassType, HighPassFrequency); // We set single crossover's type of the HPF for LPF anyway but ignore it
                // Single-slope mode keeps every band from one generator instead of two from each.
                Bands.AddRange(SingleSlopeIsHighPass ? highPassBands : lowPassBands);
            }
            else
            {
                var highPassBands = BiquadCrossover.GenerateHighPass(HighPassType, HighPassFrequency);
                var lowPassBands = BiquadCrossover.GenerateLowPass(LowPassType, LowPassFrequency);
                // Two-slope mode keeps the first two bands of each generator, matching the layout
                // ParseUsbData expects on the next read.
                Bands.Add(highPassBands[0]);
                Bands.Add(highPassBands[1]);
                Bands.Add(lowPassBands[0]);
                Bands.Add(lowPassBands[1]);
            }
            CreateUsbData();
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
        }

    }

}
