/*
 * Turns a crossover type and corner frequency into four EQBand entries for a high or low pass
 * filter. OrderBandMap gives each type's order and how many of the four bands it uses. The Q
 * tables, indexed by order and then band, supply each band's Q, with NaN marking a first-order
 * section; the Bessel tables also shift each band's frequency. Both generators start from four
 * flat, enabled bands at the given frequency and overwrite only the first numBands, leaving the
 * rest flat.
 */
using static GARTALIN.Core.Features.EQ.CrossOverType;

namespace GARTALIN.Core.Features.EQ;

public static class BiquadCrossover
{
    /// <summary>
    /// numBands is the order halved and rounded up, matching the Q table lengths; for example BW18
    /// maps to order 3 over two bands. Orders 5 and 7 appear in the Q tables but no type maps to
    /// them.
    /// </summary>
    public static Dictionary<CrossOverType, (int order, int numBands)> OrderBandMap = new()
    {
        { None, (0, 0) },
        { BW6, (1, 1) },
        { BW12, (2, 1) },
        { BW18, (3, 2) },
        { BW24, (4, 2) },
        { BW36, (6, 3) },
        { BW48, (8, 4) },
        { LR12, (2, 1) },
        { LR24, (4, 2) },
        { LR36, (6, 3) },
        { LR48, (8, 4) },
        { BS12, (2, 1) },
        { BS18, (3, 2) },
        { BS24, (4, 2) },
        { BS36, (6, 3) },
        { BS48, (8, 4) }
    };

    /// <summary>
    /// Odd orders end with NaN, which the generators turn into a first-order band type.
    /// </summary>
    public static readonly Dictionary<int, float[]> ButterworthFilterQs = new()
    {
        { 1, [float.NaN] },
        { 2, [0.7071f] },
        { 3, [1, float.NaN] },
        { 4, [0.5412f, 1.3065f] },
        { 5, [0.618f, 1.6181f, float.NaN] },
        { 6, [0.5177f, 0.7071f, 1.9320f] },
        { 7, [0.5549f, 0.8019f, 2.2472f, float.NaN] },
        { 8, [0.5098f, 0.6013f, 0.8999f, 2.5628f] }
    };

    public static readonly float LinkwitzRileyFrequencyMultiplier = 1.543f;

    public static readonly Dictionary<int, float[]> LinkwitzRileyFilterQs = new()
    {
        { 2, [0.5000f] },
        { 3, [0.7071f, float.NaN] },
        { 4, [0.7071f, 0.7071f] },
        { 5, [0.7071f, 1.0000f, float.NaN] },
        { 6, [0.5000f, 1.0000f, 1.0000f] },
        { 7, [0.5412f, 1.0000f, 1.3066f, float.NaN] },
        { 8, [0.5412f, 0.5412f, 1.3066f, 1.3066f] }
    };

    public static readonly Dictionary<int, float[]> BesselFilterQs = new()
    {
        { 2, [0.5773f] },
        { 3, [0.6910f, float.NaN] },
        { 4, [0.5219f, 0.8055f] },
        { 5, [0.5635f, 0.9165f, float.NaN] },
        { 6, [0.5103f, 0.6112f, 1.0234f] },
        { 7, [0.5324f, 0.6608f, 1.1262f, float.NaN] },
        { 8, [0.506f, 0.5596f, 0.7109f, 1.2258f] }
    };

    /// <summary>
    /// The low pass multiplies the corner frequency by these and the high pass divides by them:
    /// BS24 at 1000 Hz gives low pass bands at 1419.2 and 1591.2 Hz, and high pass bands near 704.6
    /// and 628.5 Hz.
    /// </summary>
    public static readonly Dictionary<int, float[]> BesselFilterFrequencyMultipliers = new()
    {
        { 2, [1.2736f] },
        { 3, [1.4524f, 1.327f] },
        { 4, [1.4192f, 1.5912f] },
        { 5, [1.5611f, 1.7607f, 1.5069f] },
        { 6, [1.6060f, 1.6913f, 1.9071f] },
        { 7, [1.7174f, 1.8235f, 2.0507f, 1.6853f] },
        { 8, [1.7837f, 1.8376f, 1.9591f, 2.1953f] }
    };

    /// <summary>
    /// Builds high pass bands for the given type at the corner frequency.
    /// </summary>
    public static List<EQBand> GenerateHighPass(CrossOverType type, float frequency)
    {
        // Four bands covers the largest order in the map (8), so callers always get a list of
        // four, whatever the type.
        List<EQBand> output =
        [
            new EQBand(frequency),
            new EQBand(frequency),
            new EQBand(frequency),
            new EQBand(frequency)
        ];

        // Type = CrossOverType.None
        if (type == None)
        {
            return output;
        }

        // type does not exist in map
        if (!OrderBandMap.TryGetValue(type, out var xOver))
        {
            return output;
        }

        var (xOverOrder, numBands) = xOver;

        // Butterworth Qs with no frequency shift are the default for any mapped type not matched
        // below.
        Func<int, int, float> qFunc = (order, band) => ButterworthFilterQs[order][band];
        Func<int, int, float> freqRatioFunc = (_, _) => 1;

        // if linkwitzriley
        if (type is LR12 or LR24 or LR36 or LR48)
        {
            qFunc = (order, band) => LinkwitzRileyFilterQs[order][band];
        }

        // if bessel
        if (type is BS12 or BS18 or BS24 or BS36 or BS48)
        {
            qFunc = (order, band) => BesselFilterQs[order][band];
            // Division here mirrors the multiplication in GenerateLowPass, putting Bessel high
            // pass sections below the corner.
            freqRatioFunc = (order, band) => 1 / BesselFilterFrequencyMultipliers[order][band];
        }

        // LP1/2/3/4 and HP1/2/3/4
        for (int bandIndex = 0; bandIndex < numBands; bandIndex++)
        {
            // For example BW18 at 100 Hz: band 0 gets Q 1 and HighPass, band 1 gets a NaN Q and
            // becomes HighPass1stOrder, and bands 2 and 3 stay flat.
            output[bandIndex].Q = qFunc(xOverOrder, bandIndex);
            output[bandIndex].Frequency = frequency * freqRatioFunc(xOverOrder, bandIndex);
            // A NaN Q stays stored in the band; only the type marks it as first order.
            output[bandIndex].Type = float.IsNaN(output[bandIndex].Q) ? EQType.HighPass1stOrder : EQType.HighPass;
        }

        return output;
    }

    /// <summary>
    /// Matches GenerateHighPass except that Bessel frequencies are multiplied and bands get low
    /// pass types.
    /// </summary>
    public static List<EQBand> GenerateLowPass(CrossOverType type, float frequency)
    {
        List<EQBand> output =
        [
            new EQBand(frequency),
            new EQBand(frequency),
            new EQBand(frequency),
            new EQBand(frequency)
        ];

        // Type = CrossOverType.None
        if (type == None)
        {
            return output;
        }

        // type does not exist in map
        if (!OrderBandMap.TryGetValue(type, out var xOver))
        {
            return output;
        }

        var (xOverOrder, numBands) = xOver;

        Func<int, int, float> qFunc = (order, band) => ButterworthFilterQs[order][band];
        Func<int, int, float> freqRatioFunc = (_, _) => 1;

        // if linkwitzriley
        if (type is LR12 or LR24 or LR36 or LR48)
        {
            qFunc = (order, band) => LinkwitzRileyFilterQs[order][band];
        }

        // if bessel
        if (type is BS12 or BS18 or BS24 or BS36 or BS48)
        {
            qFunc = (order, band) => BesselFilterQs[order][band];
            freqRatioFunc = (order, band) => BesselFilterFrequencyMultipliers[order][band];
        }

        // LP1/2/3/4 and HP1/2/3/4
        for (int bandIndex = 0; bandIndex < numBands; bandIndex++)
        {
            output[bandIndex].Q = qFunc(xOverOrder, bandIndex);
            output[bandIndex].Frequency = frequency * freqRatioFunc(xOverOrder, bandIndex);
            // For example LR24 at 1000 Hz gives two LowPass bands, each with Q 0.7071 at 1000 Hz.
            output[bandIndex].Type = float.IsNaN(output[bandIndex].Q) ? EQType.LowPass1stOrder : EQType.LowPass;
        }

        return output;
    }
}
