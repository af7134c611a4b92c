using GARTALIN.Core.Features.EQ;

namespace GARTALIN.Core.Features;

/// <summary>
/// 	Represents a section in an GARTALIN device EQ
/// 	Commonly either a HPF/LPF
/// </summary>
public interface ICrossover : IFeature
{
	/// <summary>
	///		Indicates if the crossover is enabled or not
	///		False if not.
	/// </summary>
	bool Enabled { get; }

	/// <summary>
	///		Indicates if the crossover HPF is enabled or not
	///		False if not.
	/// </summary>
	bool HpfEnabled { get; set; }

	/// <summary>
	///		Indicates if the crossover LPF is enabled or not
	///		False if not.
	/// </summary>
	bool LpfEnabled { get; set; }
    
	/// <summary>
	///		Whether to use the availible single slope options
	/// </summary>
	bool SingleSlope { get; set; }
    
	/// <summary>
	///		Whether to use single slope for the HPF or LPF
	/// </summary>
	bool SingleSlopeIsHighPass { get; set; }
    
	/// <summary>
	///		The frequency in Hz of the HPF
	/// </summary>
	float HighPassFrequency { get; set; }
    
	/// <summary>
	///		The slope for the HPF
	/// </summary>
	CrossOverType HighPassType { get; set; }

	/// <summary>
	///		The frequency in Hz of the LPF
	/// </summary>
	float LowPassFrequency { get; set; }
    
	/// <summary>
	///		The slope for the LPF
	/// </summary>
	CrossOverType LowPassType { get; set; }
    
	/// <summary>
	///		The constituent bands, 0-1 High Pass, 2-3 Low Pass 
	/// </summary>
	List<EQBand> Bands { get; set; }
}
