/*
 * Simulates a gain control in memory. The constructor stores the limits and picks a random
 * starting GainDB between them, leaving the raw Gain at 0; reads and sets log GainDB and raise
 * OnFeatureChanged.
 */
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoGainAndLevel : IGainAndLevel
{
    protected int _position;

    private readonly Random _random = new();

    public DemoGainAndLevel(int position, double max, double min)
    {
        _position = position;
        MaxGain = max;
        MinGain = min;
        // Bounds are truncated to int and the upper one is exclusive: min -40.5 and max 10.9 give
        // a whole number from -40 to 9. Next throws if min exceeds max.
        GainDB = _random.Next((int)min, (int)max);
        Gain = 0;
    }

    public event FeatureEventHandler OnFeatureChanged;

    public string Name => "Gain Level";

    public int Gain { get; set; }

    public double GainDB { get; set; }

    public double MaxGain { get; set; }

    public double MinGain { get; set; }

    public void ReadFeatureInfo()
    {
        Log.Information($"Reading Gain {_position} : Gain [{GainDB}dB]");
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public void SetFeatureInfo(object sender = null)
    {
        Log.Information($"Setting Gain {_position} : Gain [{GainDB}dB]");
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
