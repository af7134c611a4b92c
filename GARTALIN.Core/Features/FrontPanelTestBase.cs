/*
 * Shared test-mode logic for a front-panel test. StartTest and StopTest switch the mode only when
 * it changes and then call the subclass hooks. SetTestValue forwards a value to _SetTestValue only
 * while in test mode and only when it differs from the last one sent. Reading and setting feature
 * info only log warnings.
 */
using Serilog;

namespace GARTALIN.Core.Features
{
    public abstract class FrontPanelTestBase : Interfaces.IFrontPanelTest
    {
        protected bool _isInTestMode = false;
        public string Name => "Front Panel Test";
        public event FeatureEventHandler? OnFeatureChanged;
        protected int _lastValue = 0;

        public void ReadFeatureInfo()
        {
            Log.Warning("Cannot read Front Panel Feature");
        }
        public void SetFeatureInfo(object? sender = null)
        {
            Log.Warning("Cannot set Front Panel Feature");
        }

        public void SetTestValue(int value)
        {
            if(!_isInTestMode)
            {
                Log.Warning("Cannot set test value when test mode is not started!");
                return;
            }
            if(_lastValue == value)
            {
                return;
            }
            _lastValue = value;
            _SetTestValue(value);
        }
        /// <summary>
        /// The value is a bit field: bits 6–5 CH1, 4–3 CH2, 2–1 Power, bit 0 fan. For 0x55 this
        /// logs CH1 10, CH2 10, Power 10, Fan Enabled 1.
        /// </summary>
        protected virtual void _SetTestValue(int value)
        {
            Log.Information($"Setting test value to {value} :" +
                $" CH1 {(value >> 5) & 0x03:b2} RG :" +
                $" CH2 {(value >> 3) & 0x03:b2} RG :" +
                $" Power {(value >> 1) & 0x03:b2} RG :" +
                $" Fan Enabled: {((value & 0x01) != 0 ? '1' : '0')}");
        }

        public void StartTest()
        {
            if(_isInTestMode)
            {
                return;
            }
            _isInTestMode = true;
            // No value has been sent in this test yet, so the first one (0 included) goes out.
            _lastValue = -1;
            _StartTest();
        }
        protected abstract void _StartTest();

        public void StopTest()
        {
            if (!_isInTestMode)
            {
                return;
            }
            // Cleared before the hook, so SetTestValue calls made during _StopTest are already
            // rejected.
            _isInTestMode = false;
            _StopTest();
        }
        protected abstract void _StopTest();
    }
}
