/*
 * Polls the device's rear-panel switch word through the PollingFeature loop every 1500 ms and
 * unpacks it into per-zone and global flags. For zone i, bit 2i is the limiter switch and bit 2i+1
 * the amplifier switch; bits 4, 5 and 6 are power saving, front-panel local and input route. The
 * event fires only when the word differs from the last one seen.
 */
using GARTALIN.Core.Services;
using GARTALIN.Helpers;
using Serilog;
using System;

namespace GARTALIN.Core.Features.USB
{
    // Read only.
    public class UsbDipSwitches : PollingFeature, IDipSwitches
    {
        public override event FeatureEventHandler? OnFeatureChanged;
        public override string Name => "Dip Switch settings";

        public int ZoneCount { get; }
        public bool[] AmpConfig { get; set; }
        public bool[] LimiterConfig { get; set; }
        public bool PowerSavingMode { get; set; }
        public bool FrontPanelLocal { get; set; }
        public bool InputRoute { get; set; }


        public override int PollingTimeMs { get; set; } = 1500;

        private readonly ICommunicationService _usb;
        /// <summary>
        /// Starts at 0xFF so the first read is normally treated as a change; a first word of
        /// exactly 0xFF is skipped, and the flags keep their defaults.
        /// </summary>
        private short _lastRead = 0xFF;

        public UsbDipSwitches(ICommunicationService communication, int zoneCount)
        {
            _usb = communication;
            ZoneCount = zoneCount;
            AmpConfig = new bool[ZoneCount];
            LimiterConfig = new bool[ZoneCount];

            PowerSavingMode = false;
            FrontPanelLocal = false;
            InputRoute = false;
        }


        public override void ReadFeatureInfo()
        {
            if (!_usb.IsConnected())
                return;

            var reply = new short[] { 0 };
            if (_usb.SendMessageWithReply(DeviceProtocol.USB_GETREARPANELSETTINGS, reply) != MessageStatus.Success)
            {
                ErrorManager.Report("Failed to get dip-switch settings.", ErrorSeverity.Info);
                return;
            }
            if (reply[0] == _lastRead)
                return;
            Log.Information("Received dip-switch settings: {0}", reply[0]);
            _lastRead = reply[0];
            for (var i = 0; i < ZoneCount; i++)
            {
                // E.g. a word of 18 (0b0001_0010) sets AmpConfig[0] and PowerSavingMode and clears
                // every other flag.
                AmpConfig[i] = (reply[0] & (1 << ((2 * i) + 1))) != 0;
                LimiterConfig[i] = (reply[0] & (1 << (2 * i))) != 0;
            }
            PowerSavingMode = (reply[0] & 0b0001_0000) != 0;
            FrontPanelLocal = (reply[0] & 0b0010_0000) != 0;
            InputRoute = (reply[0] & 0b0100_0000) != 0;
            OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
            Log.Information(ToString());

        }

        public override void SetFeatureInfo(object? sender = null)
        {
            Log.Warning("Cannot set dip-switches, they are readonly.");
        }

        /// <summary>
        /// Reads zones 0 and 1 directly, so this method and ToString need a ZoneCount of at least
        /// 2; each zone's amplifier switch is listed before its limiter, the reverse of the bit
        /// order.
        /// </summary>
        public bool[] GetDipState()
        {
            return new[]
            {
                AmpConfig[0],
                LimiterConfig[0],
                AmpConfig[1],
                LimiterConfig[1],
                PowerSavingMode,
                FrontPanelLocal,
                InputRoute,
                false
            };
        }

        public override string ToString()
        {
            return $"Dip switches: {Convert.ToInt32(AmpConfig[0])} : {Convert.ToInt32(LimiterConfig[0])} : {Convert.ToInt32(AmpConfig[1])} : {Convert.ToInt32(LimiterConfig[1])} : " +
                $"{Convert.ToInt32(PowerSavingMode)} : {Convert.ToInt32(FrontPanelLocal)} : {Convert.ToInt32(InputRoute)} : " + $"0";
        }
    }
}
