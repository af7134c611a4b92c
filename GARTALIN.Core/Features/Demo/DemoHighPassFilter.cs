/*
 * Simulates a high pass filter held as two high pass EQBand entries at 100 Hz with Q 0.7, only the
 * first enabled. SetFeatureInfo copies the single Frequency value into both bands before raising
 * OnFeatureChanged, so a frequency change reaches the bands only through it. ReadFeatureInfo and
 * UpdateEQ only log.
 */
using GARTALIN.Core.Features.EQ;
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoHighPassFilter : IHighPassFilter, IEQBandHolder
{
    private int _position;

    public DemoHighPassFilter(int position)
    {
        _position = position;
        Frequency = 100;
        Bands =
        [
            new EQBand(this, 0)
            {
                // Matches the Frequency default set just above, so bands and property agree before
                // the first set.
                Frequency = 100,
                Type = EQType.HighPass,
                Gain = 0,
                Q = 0.7f,
                Enabled = true
            },
            new EQBand(this, 1)
            {
                Frequency = 100,
                Type = EQType.HighPass,
                Gain = 0,
                Q = 0.7f,
                Enabled = false
            }
        ];
    }

    public event FeatureEventHandler OnFeatureChanged;
    public bool Enabled { get; set; }

    public double Frequency { get; set; }
    public List<EQBand> Bands { get; set; }

    public string Name => "High Pass Filter";

    public void UpdateEQ(object sender, int bandIndex)
    {
        Log.Information($"Updating HPF {_position} : Band [{bandIndex}] --> Sender {sender}");
    }

    public void ReadFeatureInfo()
    {
        Log.Information($"Reading HPF {_position} : Enabled [{Enabled}], Frequency [{Frequency}Hz]");
    }

    public void SetFeatureInfo(object sender = null)
    {
        Log.Information($"Setting HPF {_position} : Enabled [{Enabled}], Frequency [{Frequency}Hz]");
        // Both bands follow Frequency; any frequency written directly to a band is overwritten
        // here.
        Bands[0].Frequency = (float)Frequency;
        Bands[1].Frequency = (float)Frequency;

        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
