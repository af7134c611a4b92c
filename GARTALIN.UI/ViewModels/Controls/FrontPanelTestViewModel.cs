/*
 * Drives a device front-panel test. Seven bool properties, one per LED or the fan, each own one
 * bit of _currentValue, and every property set pushes the whole bit mask to the current device's
 * IFrontPanelTest feature. StartTest and StopTest switch the device's test mode and track it in
 * IsInTestMode. Without that feature the properties still update locally, but nothing is sent and
 * IsInTestMode stays unchanged.
 */
using GARTALIN.Core.Features.Interfaces;
using GARTALIN.Core;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Controls
{
    public class FrontPanelTestViewModel : ViewModelBase
    {
        // Properties with backing fields for data binding
        public bool Ch1RedLed
        {
            get => _ch1RedLed;
            set
            {
                // Clears this LED's bit, then the next line sets it from value, so the other bits
                // are kept; with CH1_RED at bit 6, true adds 64 and false removes it.
                _currentValue &= ~(1 << (int)LedLocations.CH1_RED);
                _currentValue |= (value ? 1 : 0) << (int)LedLocations.CH1_RED;
                this.RaiseAndSetIfChanged(ref _ch1RedLed, value);
                // The mask is sent on every set, including when the value did not change and
                // whether or not test mode is on.
                UpdateLeds();
            }
        }

        public bool Ch1GreenLed
        {
            get => _ch1GreenLed;
            set
            {
                _currentValue &= ~(1 << (int)LedLocations.CH1_GREEN);
                _currentValue |= (value ? 1 : 0) << (int)LedLocations.CH1_GREEN;
                this.RaiseAndSetIfChanged(ref _ch1GreenLed, value);
                UpdateLeds();
            }
        }

        public bool Ch2RedLed
        {
            get => _ch2RedLed;
            set
            {
                _currentValue &= ~(1 << (int)LedLocations.CH2_RED);
                _currentValue |= (value ? 1 : 0) << (int)LedLocations.CH2_RED;
                this.RaiseAndSetIfChanged(ref _ch2RedLed, value);
                UpdateLeds();
            }
        }

        public bool Ch2GreenLed
        {
            get => _ch2GreenLed;
            set
            {
                _currentValue &= ~(1 << (int)LedLocations.CH2_GREEN);
                _currentValue |= (value ? 1 : 0) << (int)LedLocations.CH2_GREEN;
                this.RaiseAndSetIfChanged(ref _ch2GreenLed, value);
                UpdateLeds();
            }
        }

        public bool PowerRedLed
        {
            get => _powerRedLed;
            set
            {
                _currentValue &= ~(1 << (int)LedLocations.POWER_RED);
                _currentValue |= (value ? 1 : 0) << (int)LedLocations.POWER_RED;
                this.RaiseAndSetIfChanged(ref _powerRedLed, value);
                UpdateLeds();
            }
        }

        public bool PowerGreenLed
        {
            get => _powerGreenLed;
            set
            {
                _currentValue &= ~(1 << (int)LedLocations.POWER_GREEN);
                _currentValue |= (value ? 1 : 0) << (int)LedLocations.POWER_GREEN;
                this.RaiseAndSetIfChanged(ref _powerGreenLed, value);
                UpdateLeds();
            }
        }

        public bool FanEnabled
        {
            get => _fanEnabled;
            set
            {
                _currentValue &= ~(1 << (int)LedLocations.FAN_ENABLE);
                _currentValue |= (value ? 1 : 0) << (int)LedLocations.FAN_ENABLE;
                this.RaiseAndSetIfChanged(ref _fanEnabled, value);
                UpdateLeds();
            }
        }

        public bool IsInTestMode { get => _isInTestMode; set => this.RaiseAndSetIfChanged(ref _isInTestMode, value); }

        /// <summary>
        /// Null when there is no current device or it has no front-panel test feature; every method
        /// that talks to the device checks this first.
        /// </summary>
        private IFrontPanelTest? _frontPanelTest;
        private bool _ch1RedLed = false;
        private bool _ch1GreenLed = false;
        private bool _ch2RedLed = false;
        private bool _ch2GreenLed = false;
        private bool _powerRedLed = false;
        private bool _powerGreenLed = false;
        private bool _fanEnabled = false;
        private bool _isInTestMode;

        /// <summary>
        /// The current test value, starting with all off.
        /// </summary>
        private int _currentValue = 0;

        /// <summary>
        /// Used for writing to the bitmask to write disabled bits etc.
        /// </summary>
        private enum LedLocations
        {
            /// <summary>
            /// Member order sets the bit positions: FAN_ENABLE is bit 0 and CH1_RED is bit 6, so
            /// fan plus channel 1 red gives a mask of 1 + 64 = 65. Reordering the members changes
            /// which bit each property writes.
            /// </summary>
            FAN_ENABLE,
            POWER_GREEN,
            POWER_RED,
            CH2_GREEN,
            CH2_RED,
            CH1_GREEN,
            CH1_RED
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="FrontPanelTestViewModel"/> class.
        /// </summary>
        public FrontPanelTestViewModel()
        {
            // Read once here, so a device that becomes current later is not picked up by this
            // instance.
            _frontPanelTest = DeviceManager.Instance.CurrentDevice?.GetFeature<IFrontPanelTest>();
        }

        /// <summary>
        /// Updates the LEDs based on the current test value.
        /// </summary>
        private void UpdateLeds()
        {
            if (_frontPanelTest == null) return;
            // Sends the full mask, not just the bit that changed.
            _frontPanelTest.SetTestValue(_currentValue);
        }

        /// <summary>
        /// Starts the test mode.
        /// </summary>
        public void StartTest()
        {
            // Returns before touching IsInTestMode, so without the feature the view never enters
            // test mode.
            if (_frontPanelTest == null) return;

            IsInTestMode = true;
            _frontPanelTest.StartTest();
        }

        /// <summary>
        /// Stops the test mode.
        /// </summary>
        public void StopTest()
        {
            if (_frontPanelTest == null) return;
            IsInTestMode = false;
            _frontPanelTest.StopTest();
        }
    }
}
