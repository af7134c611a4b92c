/*
 * Carries front-panel test actions to the device. Starting and stopping test mode send 1 and 0 on
 * the same test-mode message, and a test value is sent as a single short. Failures are only
 * logged, and nothing is retried.
 */
using GARTALIN.Core.Services;
using Serilog;

namespace GARTALIN.Core.Features.USB
{
    public class UsbFrontPanelTest : FrontPanelTestBase
    {
        private readonly ICommunicationService _usb;
        private short _usbValue;
        public UsbFrontPanelTest(ICommunicationService usb)
        {
            _usb = usb;
        }

        protected override void _SetTestValue(int value)
        {
            base._SetTestValue(value);
            // The value is cut to 16 bits, so values outside the short range wrap instead of
            // raising an error.
            _usbValue = (short)value;
            var request = new[] { _usbValue };
            if (_usb.SendMessage(DeviceProtocol.USB_SETTESTVALUE, request) != MessageStatus.Success)
            {
                Log.Error("Failed to set test value.");
            }
        }


        protected override void _StartTest()
        {
            var request = new[] { (short)0x01 };
            if (_usb.SendMessage(DeviceProtocol.USB_SETTESTMODE, request) != MessageStatus.Success)
            {
                Log.Error("Failed to start test mode.");
            }
        }

        protected override void _StopTest()
        {
            var request = new[] { (short)0x00 };
            if (_usb.SendMessage(DeviceProtocol.USB_SETTESTMODE, request) != MessageStatus.Success)
            {
                Log.Error("Failed to stop the test mode.");
            }
        }
    }
}
