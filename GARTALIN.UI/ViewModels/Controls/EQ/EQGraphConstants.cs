/*
 * Turns EQ bands into decibel curves sampled on a fixed logarithmic frequency grid, and loads the
 * bundled font for chart text. Both magnitude methods evaluate each band's biquad at every grid
 * frequency and convert it with 20·log10.
 */
using GARTALIN.Core.Features.EQ;
using SkiaSharp;
using System.Reflection;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public static class EQGraphConstants
{
    internal static readonly int LogBase = 10;
    /// <summary>
    /// Steps across ten octaves: index 0 gives 20 Hz and index 200 gives 20·2^10 = 20480 Hz. With
    /// 18 and 22000 added, DefaultFrequencies holds 203 points.
    /// </summary>
    internal static readonly int EQResolution = 200;
    internal static readonly int AnimationTimeMs = 10;
    internal static readonly TimeSpan AnimationTS = TimeSpan.FromMilliseconds(AnimationTimeMs);

    // Exponential construction of frequencies
    public static readonly double[] DefaultFrequencies =
        Enumerable.Range(0, EQResolution + 1)
        .Select(i => 20.0 * Math.Pow(2.0, 10f * i / EQResolution))
        .Prepend(18.0)
        .Append(22_000.0)
        .ToArray();

    public static void GetMagnitudesFromEQBands(List<double> magnitudes, List<EQBand> eqbands)
    {
        List<Biquad> biquads = eqbands.Select(EQBand.GetBiquadFromBand).ToList();
        // Fills the caller's list in place, with one entry per grid frequency.
        magnitudes.Clear();

        foreach (var freq in DefaultFrequencies)
        {
            // Adding decibels multiplies the band magnitudes, which gives the cascaded response;
            // with no bands every point is 0 dB.
            var magnitude = biquads.Sum(band => 20.0 * Math.Log10(band.GetMagnitudeForFrequency((float)freq)));
            magnitudes.Add(magnitude);
        }
    }

    public static List<double> GetMagnitudeFromSingleEQBand(EQBand band)
    {
        List<double> magnitudes = [];
        Biquad biquad = EQBand.GetBiquadFromBand(band);

        foreach (var freq in DefaultFrequencies)
        {
            var magnitude = 20.0 * Math.Log10(biquad.GetMagnitudeForFrequency((float)freq));
            magnitudes.Add(magnitude);
        }

        return magnitudes;
    }

    public static SKTypeface GetDefaultFont() =>
        SKTypeface.FromStream(Assembly.GetExecutingAssembly()
            .GetManifestResourceStream("GARTALIN.UI.Roboto-Regular.ttf"));
}
