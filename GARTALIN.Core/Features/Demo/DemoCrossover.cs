/*
 * Keeps high-pass and low-pass crossover settings in memory and turns them into EQ bands.
 * SetFeatureInfo gives BW12 to any enabled side that has no slope, rebuilds Bands from
 * BiquadCrossover, and raises OnFeatureChanged. ReadFeatureInfo only logs and raises the same
 * event.
 */
using GARTALIN.Core.Features.EQ;
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoCrossover(int position) : ICrossover
{
    private CrossOverType _hpfCrossover;
    private CrossOverType _lpfCrossover;
    private int _position = position;

    public event FeatureEventHandler OnFeatureChanged;
    public string Name => "Demo Crossover";

    public bool Enabled => HpfEnabled || LpfEnabled;

    public bool HpfEnabled { get; set; }

    public bool LpfEnabled { get; set; }

    public bool SingleSlope { get; set; }

    public bool SingleSlopeIsHighPass { get; set; }

    public float HighPassFrequency { get; set; } = 1000;

    public CrossOverType HighPassType
    {
        // The stored slope survives disabling, so re-enabling a side brings back its earlier
        // slope.
        get => HpfEnabled ? _hpfCrossover : CrossOverType.None;
        set => _hpfCrossover = value;
    }

    public float LowPassFrequency { get; set; } = 1000;

    public CrossOverType LowPassType
    {
        get => LpfEnabled ? _lpfCrossover : CrossOverType.None;
        set => _lpfCrossover = value;
    }

    public List<EQBand> Bands { get; set; } = [];

    public void ReadFeatureInfo()
    {
        Log.Information($"[Crossover] Initiliasing crossover at output {_position}");
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    /// <summary>
    /// An enabled side with no slope gets BW12, so enabling a side always yields a filter.
    /// </summary>
    public void SetFeatureInfo(object sender = null)
    {
        Log.Information($"[Crossover] Setting crossover at {_position} from => {sender}");

        if (HpfEnabled && _hpfCrossover == CrossOverType.None)
        {
            // none, set crossover
            _hpfCrossover = CrossOverType.BW12;
        }

        if (LpfEnabled && _lpfCrossover == CrossOverType.None)
        {
            // none, set crossover
            _lpfCrossover = CrossOverType.BW12;
        }


        // The same list is cleared and refilled rather than replaced, so callers holding a
        // reference to Bands see the new contents.
        Bands.Clear();

        // The Type getters return None for disabled sides, which yields Flat bands for them.
        var highPassBands = BiquadCrossover.GenerateHighPass(HighPassType, HighPassFrequency);
        var lowPassBands = BiquadCrossover.GenerateLowPass(LowPassType, LowPassFrequency);

        if (SingleSlope)
        {
            // Single-slope mode copies every band of the chosen side and drops the other side
            // entirely.
            Bands.AddRange(SingleSlopeIsHighPass ? highPassBands : lowPassBands);
        }
        else
        {
            // Two-slope mode keeps the first two bands of each side, giving four; indexing throws
            // if either list is shorter.
            Bands.Add(highPassBands[0]);
            Bands.Add(highPassBands[1]);
            Bands.Add(lowPassBands[0]);
            Bands.Add(lowPassBands[1]);
        }

        // The caller's sender is passed on here, whereas ReadFeatureInfo reports itself as the
        // sender.
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
