/*
 * Reads and writes one input or output channel's delay time, phase flag and enable flag on the
 * device, picking input or output messages from isOutput. Both flags share one short, with enable
 * in the high nibble and phase in the low nibble.
 */
using GARTALIN.Core.Features;
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;
using System;

namespace GARTALIN.Core.Features.USB
{
    public class UsbDelayPhase : IDelayPhase
    {
        private const int MaxTime = 13440;
        private ICommunicationService _usb;
        private int _position;
        private bool _isOutput;

        public event FeatureEventHandler? OnFeatureChanged;

        public string Name => "Delay Phase Control";
        public bool Enabled { get; set; }
        public int Time { get; set; }
        public bool Phase { get; set; }

        public UsbDelayPhase(int position, ICommunicationService usb, bool isOutput)
        {
            _position = position;
            _usb = usb;
            _isOutput = isOutput;
        }

        public void ReadFeatureInfo()
        {
            if (!_usb.IsConnected())
                return;

            var request = new short[] { (short)_position };
            var reply = new short[2];
            var protocol = _isOutput ? DeviceProtocol.USB_GETOUTPHASEDELAY : DeviceProtocol.USB_GETINPHASEDELAY;
            if (_usb.SendMessageWithReply(protocol, request, reply) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to get {(_isOutput ? "output" : "input")} phase & delay", ErrorSeverity.Info);
                return;
            }

            // Any bit from 4 upward enables the block, and any low-nibble bit sets Phase; e.g.
            // 0x11 makes Enabled and Phase both true, while 0x01 sets only Phase.
            Enabled = reply[0] >> 4 != 0;
            Phase = (reply[0] & 0x0f) != 0;
            Time = reply[1];
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
        }
        /// <summary>
        /// Time is clamped in place before sending, so afterwards the property shows what was sent;
        /// e.g. 20000 becomes 13440.
        /// </summary>
        public void SetFeatureInfo(object? sender = null)
        {
            // Ensure Time is within bounds
            Time = Math.Min(Time, MaxTime);
            Log.Information($"Setting Delay Phase {_position} : Delay [{Time}], Enabled [{Enabled}], Phase [{Phase}]");
            // Packs the flags back into the nibble layout read above: Enabled alone gives 0x10,
            // and Enabled with Phase gives 0x11.
            var usbPhase = (Enabled ? 0x10 : 0) | (Phase ? 0x01 : 0);
            var request = new short[] { (short)_position, (short)usbPhase, (short)Time };

            var protocol = _isOutput ? DeviceProtocol.USB_SETOUTPHASEDELAY : DeviceProtocol.USB_SETINPHASEDELAY;
            if (_usb.SendMessage(protocol, request) != MessageStatus.Success)
            {
                ErrorManager.Report($"Failed to set {(_isOutput ? "output" : "input")} phase & delay", ErrorSeverity.Info);
                return;
            }
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
        }
    }

}
