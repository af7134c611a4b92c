/*
 * Simulates read-only DIP switches for a given number of zones. Each ReadFeatureInfo call redraws
 * the three global flags and every zone's amp and limiter flags at random, then raises
 * OnFeatureChanged; SetFeatureInfo only logs a warning.
 */
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoDipSwitches(int zoneCount) : PollingFeature, IDipSwitches
{
    public override event FeatureEventHandler OnFeatureChanged;

    public override string Name => "Dip Switch settings";

    public int ZoneCount { get; } = zoneCount;

    public bool[] AmpConfig { get; set; } = new bool[zoneCount];

    public bool[] LimiterConfig { get; set; } = new bool[zoneCount];

    public bool PowerSavingMode { get; set; } = false;

    public bool FrontPanelLocal { get; set; } = false;

    public bool InputRoute { get; set; } = false;

    private readonly Random _random = new();

    /// <summary>
    /// Packs the switches into eight positions in a fixed order using zones 0 and 1 only, so
    /// ZoneCount must be at least 2; the last position is always false.
    /// </summary>
    public bool[] GetDipState()
    {
        return
        [
            AmpConfig[0], LimiterConfig[0], AmpConfig[1], LimiterConfig[1], PowerSavingMode, FrontPanelLocal,
            InputRoute, false
        ];
    }

    public override void ReadFeatureInfo()
    {
        // NextDouble() > 0.5 gives each flag an even chance of being true.
        PowerSavingMode = _random.NextDouble() > 0.5;
        FrontPanelLocal = _random.NextDouble() > 0.5;
        InputRoute = _random.NextDouble() > 0.5;
        for (int i = 0; i < ZoneCount; i++)
        {
            AmpConfig[i] = _random.NextDouble() > 0.5;
            LimiterConfig[i] = _random.NextDouble() > 0.5;
        }

        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public override void SetFeatureInfo(object sender = null)
    {
        Log.Warning("Cannot set dip-switches, they are readonly.");
    }
}
