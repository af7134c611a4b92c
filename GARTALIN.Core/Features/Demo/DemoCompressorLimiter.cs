/*
 * Holds compressor/limiter settings in memory with fixed defaults; reading and setting change no
 * values and only raise OnFeatureChanged, naming itself or the given sender.
 */
namespace GARTALIN.Core.Features.Demo;

public class DemoCompressorLimiter : ICompressorLimiter
{
    public event FeatureEventHandler OnFeatureChanged;

    public string Name => "Demo Compressor Limiter";
    public bool Enabled { get; set; }
    /// <summary>
    /// The integer literal -0 is plain 0, so the threshold starts at 0.0.
    /// </summary>
    public double Threshold { get; set; } = -0;

    public double Ratio { get; set; } = 4;

    public double Attack { get; set; } = 10;

    public double Release { get; set; } = 100;

    public void ReadFeatureInfo()
    {
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public void SetFeatureInfo(object sender = null)
    {
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
