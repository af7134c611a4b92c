namespace GARTALIN.Core.Features;

/// <summary>
/// 	Represents a limiter or a compressor in an GARTALIN device EQ
/// </summary>
public interface ICompressorLimiter : IFeature
{
	/// <summary>
	/// Threshold, ratio and timing can be set whatever the value of Enabled.
	/// </summary>
	bool Enabled { get; set; }
	/// <summary>
	///     The Threshold in dB of the compressor/limiter
	/// </summary>
	double Threshold { get; set; }
	/// <summary>
	///     The ratio of the compressor/limiter
	/// </summary>
	double Ratio { get; set; }
	/// <summary>
	///     The attack time of the compressor/limiter in ms
	/// </summary>
	double Attack { get; set; }
	/// <summary>
	///     The release time of the compressor/limiter in ms
	/// </summary>
	double Release { get; set; }
}
