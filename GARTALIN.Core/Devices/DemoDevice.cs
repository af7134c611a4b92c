/*
 * Simulated device that fills the base registry with demo features for two inputs and two outputs.
 * Independent features are registered first. The communication service is connected at index 0,
 * and then the input and output channels are built with it. A demo firmware updater is attached,
 * and polling is started last so that every polling feature registered above is included. Name and
 * manufacture date live only in memory; reset and restart only log, and saving throws.
 */
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.Core.Features.Demo;
using GARTALIN.Core.Services;
using GARTALIN.Core.Updater;
using Serilog;

namespace GARTALIN.Core.Devices
{
    internal class DemoDevice : BaseDevice
    {
        private string _name = "Demo Device";
        /// <summary>
        /// The manufacture date defaults to the moment this instance is constructed.
        /// </summary>
        private DateTime _created = DateTime.Now;

        public DemoDevice(ICommunicationService communicationService) : base(communicationService)
        {
            int numberInputs = 2, numberOutputs = 2;
        
            AddFeature(new DemoDipSwitches(numberOutputs));
            AddFeature(new DemoTemperatureMonitor());
            AddFeature(new DemoLevelMonitor(numberInputs, numberOutputs));
            AddFeature(new DemoInputSource(numberInputs));
        
            // Connection happens before the channel builders, which are each given _com; the
            // returned bool is ignored.
            _com.ConnectToDevice(0);
            for (int i = 0; i < numberInputs; i++) AddFeature(CreateInputChannel(i));
            for (int i = 0; i < numberOutputs; i++) AddFeature(CreateOutputChannel(i));
            AddFeature(new DemoFrontPanelTest());
        
            FirmwareUpdater = new DemoFirmwareUpdater();
            EnableAllPolling();
        }

        private InputChannel CreateInputChannel(int position)
        {
            // Each input channel gets a four-band equaliser, while outputs get fifteen bands plus
            // crossover and limiter features.
            return new InputChannel.Builder(_com, position)
                .SetInputGain(new DemoGainAndLevel(position, 24, -103))
                .SetDelayPhase(new DemoDelayPhase(position))
                .SetHighPassFilter(new DemoHighPassFilter(position))
                .SetCompressor(new DemoCompressorLimiter())
                .SetEQ(new DemoBiquadEqualiser(position, 4))
                .Build();
        }

        private OutputChannel CreateOutputChannel(int position)
        {
            return new OutputChannel.Builder(_com, position)
                .SetOutputGain(new DemoGainAndLevel(position, 18, -30))
                .SetCrossover(new DemoCrossover(position))
                .SetDelayPhase(new DemoDelayPhase(position))
                .SetEQ(new DemoBiquadEqualiser(position, 15))
                .SetRMSLimiter(new DemoCompressorLimiter())
                .SetPeakLimiter(new DemoCompressorLimiter())
                .SetLimiterMode(new DemoLimiterMode())
                .Build();
        }

        public override void SaveSettings()
        {
            // Callers asking this device to save must handle NotSupportedException.
            throw new NotSupportedException();
        }

        public override void ResetToFactoryDefaults()
        {
            Log.Debug("Resetting Demo Device to Factory Defaults!");
        }

        public override void SendRestart()
        {
            Log.Debug("Sending Demo Restart!");
        }
        public override string GetDeviceName() => _name;
        public override bool SetDeviceName(string deviceName)
        {
            // Setters always report success, because they only change fields on this instance.
            _name = deviceName;
            return true;
        }
        public override DateTime GetManufactureDate() => _created;
        public override bool SetManufactureDate(DateTime manufactureDate)
        {
            _created = manufactureDate;
            return true;
        }
    }
}
