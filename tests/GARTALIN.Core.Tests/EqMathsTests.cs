/*
 * Checks the EQ maths against known filter values: single band magnitudes, disabled bands, the
 * band sets BiquadCrossover builds, Bessel frequency shifts, and the 32-bit DWORD operators. Every
 * response goes through ResponseDb. It turns each band into a biquad, takes its magnitude at one
 * frequency, and sums the bands in decibels.
 */
using GARTALIN.Core.Features.EQ;
using Xunit;

namespace GARTALIN.Core.Tests;

/// <summary>
/// The response the EQ graph draws: each band's biquad magnitude in dB, summed over the bands.
/// </summary>
public class EqMathsTests
{
    /// <summary>
    /// Summing 20·log10 of each band's magnitude equals the dB of the product of the magnitudes,
    /// which is the response of the bands in series.
    /// </summary>
    private static double ResponseDb(IEnumerable<EQBand> bands, float frequency)
        => bands.Sum(b => 20 * Math.Log10(EQBand.GetBiquadFromBand(b).GetMagnitudeForFrequency(frequency)));

    private static EQBand Band(EQType type, float frequency, float q, float gain)
        => new(1000) { Type = type, Frequency = frequency, Q = q, Gain = gain, Enabled = true };

    /// <summary>
    /// A Q of 0.7071 puts high- and low-pass responses 3.01 dB down at their 1 kHz corner. A peak
    /// gives its full gain there. A notch falls very deep at its centre. An all-pass stays at 0 dB
    /// in magnitude.
    /// </summary>
    [Theory]
    [InlineData(EQType.Peak, 6, 1000, 6)]
    [InlineData(EQType.HighPass, 0, 1000, -3.01)]
    [InlineData(EQType.LowPass, 0, 1000, -3.01)]
    [InlineData(EQType.Notch, 0, 1000, -60)]
    [InlineData(EQType.AllPass, 0, 300, 0)]
    public void Band_response_at_a_frequency(EQType type, float gain, float at, double expectedDb)
    {
        var band = Band(type, 1000, 0.7071f, gain);

        double db = ResponseDb([band], at);

        // Values of -40 dB or below are checked only as an upper bound, since a notch's centre can
        // head towards minus infinity.
        if (expectedDb <= -40)
            Assert.InRange(db, double.NegativeInfinity, expectedDb + 1);
        else
            Assert.Equal(expectedDb, db, 0.2);
    }

    [Fact]
    public void Disabled_band_is_flat()
    {
        var band = Band(EQType.Peak, 1000, 1, 12);
        band.Enabled = false;

        // A 12 dB peak that is disabled gives 0 dB even at its own centre frequency.
        Assert.Equal(0, ResponseDb([band], 1000), 0.001);
    }

    [Theory]
    [InlineData(CrossOverType.BW24, -3.01)]
    [InlineData(CrossOverType.LR24, -6.02)]
    [InlineData(CrossOverType.BW48, -3.01)]
    [InlineData(CrossOverType.BW18, -3.01)]
    public void Crossover_sides_meet_at_the_crossover_frequency(CrossOverType type, double expectedDb)
    {
        var highPass = BiquadCrossover.GenerateHighPass(type, 1000);
        var lowPass = BiquadCrossover.GenerateLowPass(type, 1000);

        // The high-pass set has four bands. At 1 kHz each side is 3.01 dB down for the Butterworth
        // types and 6.02 dB down for Linkwitz–Riley. Each side is flat deep in its passband, at 16
        // kHz and at 60 Hz.
        Assert.Equal(4, highPass.Count);
        Assert.Equal(expectedDb, ResponseDb(highPass, 1000), 0.2);
        Assert.Equal(expectedDb, ResponseDb(lowPass, 1000), 0.2);
        Assert.Equal(0, ResponseDb(highPass, 16000), 0.2);
        Assert.Equal(0, ResponseDb(lowPass, 60), 0.2);
    }

    [Fact]
    public void Bessel_crossover_shifts_its_bands_away_from_the_crossover_frequency()
    {
        var highPass = BiquadCrossover.GenerateHighPass(CrossOverType.BS24, 1000);
        var lowPass = BiquadCrossover.GenerateLowPass(CrossOverType.BS24, 1000);

        // Bessel sections are moved below 1 kHz for the high-pass and above it for the low-pass.
        // Only the first two bands are used, and the rest are flat.
        Assert.Equal([704.6f, 628.5f], highPass.Take(2).Select(b => MathF.Round(b.Frequency, 1)));
        Assert.Equal([1419.2f, 1591.2f], lowPass.Take(2).Select(b => MathF.Round(b.Frequency, 1)));
        Assert.All(highPass.Skip(2), b => Assert.Equal(EQType.Flat, b.Type));
    }

    [Fact]
    public void Dword_operators_work_on_the_32_bit_value()
    {
        var a = new DWORD(0x12345678);
        var b = new DWORD(0x0000FFFF);

        // Adding 0x5678 and 0xFFFF carries into the high half, giving 0x1235 there. Zero minus one
        // wraps to all ones. Shifting the maximum right is logical, leaving the top bit clear.
        Assert.Equal(0x00005678u, (a & b).Value);
        Assert.Equal(0x12355677u, (a + b).Value);
        Assert.Equal(0xFFFFFFFFu, (DWORD.Zero - DWORD.One).Value);
        Assert.Equal(0x2468ACF0u, (a << 1).Value);
        Assert.Equal(0x7FFFFFFFu, (DWORD.MaxValue >> 1).Value);
        Assert.Equal(0x12345679u, (++a).Value);
    }
}
