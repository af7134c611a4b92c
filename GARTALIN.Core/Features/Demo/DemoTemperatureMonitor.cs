/*
 * Simulates a read-only temperature sensor as a polling feature. Starting from Temperature 24 and
 * TemperatureVolts 0.79, each read shifts temperature by up to ±0.1 and voltage by up to ±0.01 at
 * random, with no bounds, then raises OnFeatureChanged.
 */
using Serilog;

namespace GARTALIN.Core.Features.Demo;

internal class DemoTemperatureMonitor : PollingFeature, ITemperatureMonitor
{
    public override event FeatureEventHandler OnFeatureChanged;

    public override string Name => "Temperature Monitor";

    public double Temperature { get; set; }

    public double TemperatureVolts { get; set; }

    private readonly Random _random = new();

    public DemoTemperatureMonitor()
    {
        TemperatureVolts = 0.79;
        Temperature = 24;
    }

    public override void ReadFeatureInfo()
    {
        TemperatureVolts += (_random.NextDouble() * 2 - 1) * 0.01;
        Temperature += (_random.NextDouble() * 2 - 1) * 0.1;
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public override void SetFeatureInfo(object sender = null)
    {
        Log.Warning("Cannot set temperature, it is readonly.");
    }
}
