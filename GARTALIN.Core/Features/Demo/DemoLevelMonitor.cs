/*
 * Simulates input and output level meters as a polling feature with a 100 ms polling time. Levels
 * start at -22 for inputs and -33 for outputs. Each ReadFeatureInfo call moves every level by a
 * random step and clamps it, then passes the monitor to OnMonitorRead instead of raising a feature
 * event. SetFeatureInfo only logs a warning.
 */
using Serilog;

namespace GARTALIN.Core.Features.Demo;

internal class DemoLevelMonitor : PollingFeature, ILevelMonitors
{
    public DemoLevelMonitor(int inputChannelCount, int outputChannelCount)
    {
        InputChannelCount = inputChannelCount;
        OutputChannelCount = outputChannelCount;
        InputChannelLevels = new double[inputChannelCount];
        OutputChannelLevels = new double[outputChannelCount];

        for (int i = 0; i < inputChannelCount; i++)
        {
            InputChannelLevels[i] = -22;
        }

        for (int i = 0; i < outputChannelCount; i++)
        {
            OutputChannelLevels[i] = -33;
        }
    }

    public override int PollingTimeMs { get; set; } = 100;

    public Action<ILevelMonitors> OnMonitorRead { get; set; }

    public override string Name => "Level Monitor";

    public int InputChannelCount { get; set; }

    public int OutputChannelCount { get; set; }

    public double[] InputChannelLevels { get; set; }

    public double[] OutputChannelLevels { get; set; }

    private readonly Random _random = new();

    /// <summary>
    /// Clamp ranges: inputs stay within -65 to 6, outputs within -36 to -16.
    /// </summary>
    private double _maxLevel = 6;
    private double _minLevel = -65;
    private double _minOutLevel = -36;
    private double _maxOutLevel = -16;


    public override void ReadFeatureInfo()
    {
        for (int i = 0; i < InputChannelLevels.Length; i++)
        {
            // Maps NextDouble's [0, 1) to a step in [-1, 1); for example 0.75 gives +0.5, moving
            // an input from -22 to -21.5.
            double change = _random.NextDouble() * 2 - 1;
            InputChannelLevels[i] += change;
            InputChannelLevels[i] = Math.Clamp(InputChannelLevels[i], _minLevel, _maxLevel);
        }

        for (int i = 0; i < OutputChannelLevels.Length; i++)
        {
            double change = _random.NextDouble() * 2 - 1;
            OutputChannelLevels[i] += change;
            // An output starting at -33 already lies inside its -36 to -16 range, so it drifts
            // from there.
            OutputChannelLevels[i] = Math.Clamp(OutputChannelLevels[i], _minOutLevel, _maxOutLevel);
        }

        OnMonitorRead?.Invoke(this);
    }

    public override void SetFeatureInfo(object sender = null)
    {
        Log.Warning("Cannot set dip-switches, they are readonly.");
    }
}
