/*
 * Simulates a biquad equaliser in memory, with no hardware access. The constructor fills Bands
 * with randomised, disabled EQBand entries that point back to this object. A band's UpdateEQ call
 * is routed through SetFeatureInfo with the band's sender, while ReadFeatureInfo reports the
 * equaliser itself as sender.
 */
using GARTALIN.Core.Features.EQ;
using Serilog;

namespace GARTALIN.Core.Features.Demo;

public class DemoBiquadEqualiser : IBiquadEqualiser, IEQBandHolder
{
    private readonly Random _random = new();

    private int _position;

    public DemoBiquadEqualiser(int position, int numberOfBands)
    {
        _position = position;
        NumberOfBands = numberOfBands;
        Enabled = false;

        for (int i = 0; i < NumberOfBands; i++)
        {
            // Random.Next excludes its upper bound, so frequency runs from 20 to 19999 Hz and gain
            // from -12 to 11 dB; Q from NextDouble lies in [0, 1).
            Bands.Add(new EQBand(this, i)
            {
                Frequency = _random.Next(20, 20000),
                Gain = _random.Next(-12, 12),
                Q = (float)_random.NextDouble(),
                Enabled = false
            });
        }
    }

    public event FeatureEventHandler OnFeatureChanged;

    public string Name => "Demo EQ";
    public bool Enabled { get; set; }
    public int NumberOfBands { get; set; }
    public List<EQBand> Bands { get; set; } = [];


    public void UpdateEQ(object sender, int bandIndex)
    {
        SetFeatureInfo(sender);
    }

    public void ReadFeatureInfo()
    {
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public void SetFeatureInfo(object sender = null)
    {
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
