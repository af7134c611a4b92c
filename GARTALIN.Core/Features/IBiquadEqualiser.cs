namespace GARTALIN.Core.Features;

/// <summary>
/// 	Represents a section in an GARTALIN device EQ
/// </summary>
public interface IBiquadEqualiser : IFeature
{
	/// <summary>
	///		Indicates if the equaliser is enabled or not
	///		Flat and the individual bands are still able to be modified even when disabled
	/// </summary>
	bool Enabled { get; set; }
	/// <summary>
	///		Indicates the number of bands this equalizer holds
	/// </summary>
	int NumberOfBands { get; set; }
	
	/// <summary>
	/// The band list; its length is expected to match NumberOfBands.
	/// </summary>
	System.Collections.Generic.List<GARTALIN.Core.Features.EQ.EQBand> Bands { get; set; }
}
