/*
 * Mirrors one input or output parametric EQ on the device over the communication service, choosing
 * input or output message types from the isOutput flag given at construction. The constructor
 * creates NumberOfBands bands that each know this holder and their index, and a band edit comes
 * back through UpdateEQ, which sends only that band. ReadFeatureInfo fetches the enable flag and
 * band count, then refreshes each band in place. SetFeatureInfo sends only the enable flag.
 * OnFeatureChanged is raised after a successful send, or after a read whose band count matched.
 */
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;
using System.Collections.Generic;
using System.Linq;

namespace GARTALIN.Core.Features.USB
{
    internal class UsbBiquadEqualiser : IBiquadEqualiser, IEQBandHolder
    {
        public event FeatureEventHandler OnFeatureChanged;

        public string Name => "USB PEQ";
        public bool Enabled { get; set; }

        public int NumberOfBands { get; set; }
        public List<EQBand> Bands { get; set; } = new List<EQBand>();

        private int _position;

        private bool _isOutput;

        private ICommunicationService _usb;

        public UsbBiquadEqualiser(int position, int numberOfBands, ICommunicationService usb, bool isOutput)
        {
            _position = position;
            _isOutput = isOutput;
            _usb = usb;

            NumberOfBands = numberOfBands;

            // The band list's size is fixed here; later reads refuse a device whose reported count
            // differs, so Bands and the device stay index-aligned.
            for (var i = 0; i < NumberOfBands; i++)
            {
                Bands.Add(new EQBand(this, i));
            }
        }

        public void UpdateEQ(object sender, int bandIndex)
        {
            // Request layout is position, band index, then the band's encoded fields, e.g. output
            // 2, band 5 starts with {2, 5}; an index outside Bands throws before anything is sent.
            var request = new short[] { (short)_position, (short)bandIndex };
            var bandArr = UsbBand.GetUsbDataFromEQBand(Bands[bandIndex]);
            request = request.Concat(bandArr).ToArray();
            DeviceProtocol protocol = _isOutput ? DeviceProtocol.USB_SETEQ_OUTUSERBAND : DeviceProtocol.USB_SETEQ_INPUTUSERBAND;
            if (_usb.SendMessage(protocol, request) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to set EQ band settings for {(_isOutput ? "Output" : "Input")} {_position} band {bandIndex}", ErrorSeverity.Info);
                return;
            }
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
        }

        public void ReadFeatureInfo()
        {
            if (!_usb.IsConnected())
                return;

            var request = new short[] { (short)_position };
            DeviceProtocol protocol = _isOutput ? DeviceProtocol.USB_GETEQ_OUTUSERINFO : DeviceProtocol.USB_GETEQ_INPUTUSERINFO;
            var reply = new short[2];
            if (_usb.SendMessageWithReply(protocol, request, reply) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to get EQ settings for {(_isOutput ? "Output" : "Input")} {_position}", ErrorSeverity.Info);
                return;
            }

            // Enabled is taken from the reply before the band count is checked, so it is updated
            // even when the mismatch below stops the read.
            Enabled = reply[0] != 0;
            var numBands = reply[1];

            if (numBands != NumberOfBands)
            {
                ErrorManager.Report($"EQ band count mismatch for {(_isOutput ? "Output" : "Input")} {_position}", ErrorSeverity.Info);
                return;
            }
            for (var i = 0; i < NumberOfBands; i++)
            {
                // Each band read reports its own failure and returns, so this loop carries on and
                // the event below is still raised with the bands that did read.
                ReadEqBand(i);

            }
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
        }

        void ReadEqBand(int bandIndex)
        {
            if (!_usb.IsConnected())
                return;

            var request = new short[] { (short)_position, (short)bandIndex };


            DeviceProtocol protocol = _isOutput ? DeviceProtocol.USB_GETEQ_OUTUSERBAND : DeviceProtocol.USB_GETEQ_INPUTUSERBAND;
            // A band reply is seven shorts, parsed by UsbBand and copied into the existing EQBand
            // so its holder and index stay the same.
            var reply = new short[7];

            if (_usb.SendMessageWithReply(protocol, request, reply) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to get EQ band settings for {_position} band {bandIndex}", ErrorSeverity.Info);
                return;
            }
            var usbBand = new UsbBand();
            usbBand.ParseUsbBand(reply);
            Bands[bandIndex].UpdateFromUsbBand(usbBand);
        }
        public void SetFeatureInfo(object? sender = null)
        {
            if (!_usb.IsConnected())
                return;
            var request = new short[] { (short)_position, (short)(Enabled ? 1 : 0) }; // eq enabled     
            DeviceProtocol protocol = _isOutput ? DeviceProtocol.USB_SETEQ_OUTUSERINFO : DeviceProtocol.USB_SETEQ_INPUTUSERINFO;
            if (_usb.SendMessage(protocol, request) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to set EQ settings for {(_isOutput ? "Output" : "Input")} {_position}", ErrorSeverity.Info);
                return;
            }
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
        }
    }

}
