/*
 * Keeps limiter mode and power saving flags in memory; reading and setting change nothing and only
 * raise OnFeatureChanged.
 */
namespace GARTALIN.Core.Features.Demo;

public class DemoLimiterMode : ILimiterMode
{
    public event FeatureEventHandler OnFeatureChanged;

    public string Name => "Limiter Mode";

    public bool Mode { get; set; }

    public bool PowerSavingEnabled { get; set; }

    public void ReadFeatureInfo()
    {
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, this));
    }

    public void SetFeatureInfo(object sender = null)
    {
        OnFeatureChanged?.Invoke(this, new FeatureEventArgs(this, sender));
    }
}
