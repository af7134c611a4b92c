using GARTALIN.Core.Features.EQ;

namespace GARTALIN.Core.Features;

/// <summary>
///     Represents an HPF that is a single band equaliser
///     May not be present in prior devices
/// </summary>
public interface IHighPassFilter : IFeature
{
    /// <summary>
    ///     Enablement state
    /// </summary>
    bool Enabled { get; set; }

    /// <summary>
    ///     Frequency in Hz
    /// </summary>
    double Frequency { get; set; }

    /// <summary>
    ///     Internal bands that represent an equalizer
    /// </summary>
    List<EQBand> Bands { get; set; }
}
