/*
 * Turns one EQ band's settings into second-order IIR filter coefficients for a fixed 48 kHz sample
 * rate, and evaluates the resulting filter's magnitude at any frequency. The Biquad constructor
 * picks one Make method by band type. Each Make method overwrites all six fields of Coeffs,
 * normalised so that a0 is 1. GetMagnitudeForFrequency reads those fields and depends on that
 * normalisation, because it never uses a0. FixedBiQuadCoefficiants only regroups a ten-short array
 * into DWORD values and does no conversion from the floating-point set.
 */
namespace GARTALIN.Core.Features.EQ;

public struct BiQuadCoefficiants
{
    public double a0, a1, a2, b0, b1, b2;

    override public string ToString()
    {
        return $"a0={a0}, a1={a1}, a2={a2}, b0={b0}, b1={b1}, b2={b2}";
    }

    /// <summary>
    /// Numerator terms come before denominator terms, unlike the field order and ToString, so
    /// callers find b0 at index 0 and a0 at index 3.
    /// </summary>
    public double[] ToArray()
    {
        return [b0, b1, b2, a0, a1, a2];
    }
}

public struct FixedBiQuadCoefficiants // (16-bit words with separate sign in lowest bit position instead of two's complement)
{
    public DWORD a2, a1, b2, b1, b0;

    /// <summary>
    /// Each consecutive pair of shorts builds one DWORD, in the order a2, a1, b2, b1, b0. There is
    /// no a0 slot, and any length other than ten throws before any field is set.
    /// </summary>
    public FixedBiQuadCoefficiants(short[] arrayInput)
    {
        if (arrayInput.Length != 10) { throw new ArgumentException("Array must be 10 elements long."); }
        a2 = new DWORD(arrayInput[0], arrayInput[1]);
        a1 = new DWORD(arrayInput[2], arrayInput[3]);
        b2 = new DWORD(arrayInput[4], arrayInput[5]);
        b1 = new DWORD(arrayInput[6], arrayInput[7]);
        b0 = new DWORD(arrayInput[8], arrayInput[9]);
    }
}

public class Biquad
{
    public const float INVERSE_ROOTTWO = 0.70710677f;
    /// <summary>
    /// Every frequency-to-angle conversion in this class divides by this value, so the coefficients
    /// match only a 48 kHz stream.
    /// </summary>
    public const int SAMPLE_RATE = 48000;
    public const int BIQUAD_ORDER = 2;

    public BiQuadCoefficiants Coeffs;

    /// <summary>
    /// A disabled band always yields the flat filter, whatever its type. A type with no case leaves
    /// Coeffs at all zeros, as the parameterless constructor does, and GetMagnitudeForFrequency
    /// then returns 0 everywhere (numerator 0, denominator 1).
    /// </summary>
    public Biquad(EQBand band)
    {
        if (!band.Enabled) { MakeFlat(); return; }

        switch (band.Type)
        {
            default:
                return;
            case EQType.Flat:
                MakeFlat();
                break;
            case EQType.Peak:
                MakePeak(band.Frequency, band.Q, band.Gain);
                break;
            case EQType.HighShelf:
                MakeHighShelf(band.Frequency, band.Q, band.Gain);
                break;
            case EQType.LowShelf:
                MakeLowShelf(band.Frequency, band.Q, band.Gain);
                break;
            case EQType.HighPass:
                MakeHighPass(band.Frequency, band.Q);
                break;
            case EQType.LowPass:
                MakeLowPass(band.Frequency, band.Q);
                break;
            case EQType.BandPass:
                MakeBandPass(band.Frequency, band.Q);
                break;
            case EQType.Notch:
                MakeNotch(band.Frequency, band.Q);
                break;
            case EQType.AllPass:
                MakeAllPass(band.Frequency);
                break;
            case EQType.LowPass1stOrder:
                MakeLowPass1stOrder(band.Frequency);
                break;
            case EQType.HighPass1stOrder:
                MakeHighPass1stOrder(band.Frequency);
                break;
        }
    }

    public Biquad()
    {

    }

    private void MakeFlat()
    {
        Coeffs.b0 = 1.0;
        Coeffs.b1 = 0.0;
        Coeffs.b2 = 0.0;
        Coeffs.a0 = 1.0;
        Coeffs.a1 = 0.0;
        Coeffs.a2 = 0.0;
    }

    /// <summary>
    /// The 1/Q term is fixed at sqrt(2), that is Q 0.707. The numerator is the denominator in
    /// reverse order (b0 = a2, b1 = a1, b2 = a0 = 1), which holds the magnitude at 1 and changes
    /// only the phase.
    /// </summary>
    private void MakeAllPass(float frequency)
    {
        double k = 1.0 / Math.Tan(Math.PI * frequency / SAMPLE_RATE);
        double kks = k * k;
        float q = 1.4142135f;
        double norm = 1.0 / (1 + q * k + kks);
        double loCoeff = norm * (1 - k * q + kks);
        double hiCoeff = norm * 2 * (1 - kks);
        Coeffs.b0 = loCoeff;
        Coeffs.b1 = hiCoeff;
        Coeffs.b2 = 1.0;
        Coeffs.a0 = 1.0;
        Coeffs.a1 = hiCoeff;
        Coeffs.a2 = loCoeff;
    }

    /// <summary>
    /// Uses k = 1/tan(pi*f/48000) rather than tan itself, so every term is already divided by tan
    /// squared. Example at 12000 Hz with the default q: k = 1, Qp ≈ 1.4142 and norm ≈ 0.2929. That
    /// gives b = 0.2929, 0.5858, 0.2929, a1 = 0 and a2 ≈ 0.1716.
    /// </summary>
    private void MakeLowPass(float frequency, float q = INVERSE_ROOTTWO)
    {
        double k = 1.0 / Math.Tan(Math.PI * frequency / SAMPLE_RATE);
        double kks = k * k;
        float Qp = 1 / q;
        double norm = 1.0 / (1 + Qp * k + kks);

        Coeffs.b0 = norm * 1;
        Coeffs.b1 = norm * 2;
        Coeffs.b2 = norm * 1;
        Coeffs.a0 = 1.0;
        Coeffs.a1 = norm * 2 * (1 - kks);
        Coeffs.a2 = norm * (1 - Qp * k + kks);
    }

    /// <summary>
    /// Here k is tan itself and b1 is -2*norm, so b0+b1+b2 is 0 and the magnitude at 0 Hz is 0.
    /// </summary>
    private void MakeHighPass(float frequency, float q = INVERSE_ROOTTWO)
    {
        double k = Math.Tan(Math.PI * frequency / SAMPLE_RATE);
        double kks = k * k;
        float Qp = 1 / q;
        double norm = 1.0 / (1 + Qp * k + kks);
        Coeffs.b0 = norm * 1;
        Coeffs.b1 = norm * -2;
        Coeffs.b2 = norm * 1;
        Coeffs.a0 = 1.0;
        Coeffs.a1 = norm * 2 * (kks - 1);
        Coeffs.a2 = norm * (1 - Qp * k + kks);
    }

    /// <summary>
    /// First-order form, with b2 and a2 at 0. Example at 12000 Hz: w = pi/2, so alpha = 0 and b0 =
    /// b1 = 0.5, the mean of the current and previous input.
    /// </summary>
    private void MakeLowPass1stOrder(float frequency)
    {
        double w = 2 * Math.PI * frequency / SAMPLE_RATE;
        double alpha = Math.Cos(w) / (1 + Math.Sin(w));
        Coeffs.b0 = (1 - alpha) / 2;
        Coeffs.b1 = (1 - alpha) / 2;
        Coeffs.b2 = 0;
        Coeffs.a0 = 1;
        Coeffs.a1 = -alpha;
        Coeffs.a2 = 0;
    }

    /// <summary>
    /// b1 = -b0, so the numerator sums to 0 and DC is removed. At 12000 Hz, alpha is 0, giving b0 =
    /// 0.5 and b1 = -0.5.
    /// </summary>
    private void MakeHighPass1stOrder(float frequency)
    {
        double w = 2 * Math.PI * frequency / SAMPLE_RATE;
        double alpha = Math.Cos(w) / (1 + Math.Sin(w));
        Coeffs.b0 = (1 + alpha) / 2;
        Coeffs.b1 = -(1 + alpha) / 2;
        Coeffs.b2 = 0;
        Coeffs.a0 = 1;
        Coeffs.a1 = -alpha;
        Coeffs.a2 = 0;
    }

    /// <summary>
    /// The numerator is 0 both at DC (b0+b1+b2) and at Nyquist (b0-b1+b2), which leaves only a band
    /// around the frequency.
    /// </summary>
    private void MakeBandPass(float frequency, float q)
    {
        double k = 1.0 / Math.Tan(Math.PI * frequency / SAMPLE_RATE);
        double kks = k * k;
        float Qp = 1 / q;
        double norm = 1.0 / (1 + Qp * k + kks);
        Coeffs.b0 = norm * k * Qp;
        Coeffs.b1 = 0;
        Coeffs.b2 = -norm * k * Qp;
        Coeffs.a0 = 1.0;
        Coeffs.a1 = norm * 2 * (1 - kks);
        Coeffs.a2 = norm * (1 - Qp * k + kks);
    }

    /// <summary>
    /// The numerator works out to norm*(1+kks) times (1, -2cos w0, 1), which places its zeros
    /// exactly at the given frequency. The denominator matches MakeLowPass, so q sets the width of
    /// the rejected band.
    /// </summary>
    private void MakeNotch(float frequency, float q)
    {
        double k = 1.0 / Math.Tan(Math.PI * frequency / SAMPLE_RATE);
        double kks = k * k;
        float Qp = 1 / q;
        double norm = 1.0 / (1 + Qp * k + kks);
        double loCoeff = norm * (1 + kks);
        double hiCoeff = norm * 2 * (1 - kks);
        Coeffs.b0 = loCoeff;
        Coeffs.b1 = hiCoeff;
        Coeffs.b2 = loCoeff;
        Coeffs.a0 = 1;
        Coeffs.a1 = hiCoeff;
        Coeffs.a2 = norm * (1 - Qp * k + kks);
    }

    /// <summary>
    /// A = 10^(gain/40), with gain in dB. At 0 dB, A = 1 and k_A = 0, so every b term equals its a
    /// term and the filter is flat. All terms are divided by the raw a0.
    /// </summary>
    private void MakeLowShelf(float frequency, float q, float gain)
    {
        q = 0.707f; // Hack for DREAM02.
        double A = Math.Pow(10, gain / 40.0f);
        double k_A = A - 1;
        double k_a = A + 1;
        double w0 = 2 * Math.PI * frequency / SAMPLE_RATE;
        double cos_b = Math.Cos(w0);
        double alpha = Math.Sin(w0) * Math.Sqrt(A) / q;
        double k_a_alpha = k_a * alpha;
        double k_A_cos_b = k_A * cos_b;
        double b0 = A * (k_a - k_A_cos_b + k_a_alpha);
        double b1 = A * 2 * (k_A - k_a * cos_b);
        double b2 = A * (k_a - k_A_cos_b - k_a_alpha);
        double a0 = k_a + k_A_cos_b + k_a_alpha;
        double a1 = -2 * (k_A + k_a * cos_b);
        double a2 = k_a + k_A_cos_b - k_a_alpha;
        Coeffs.b0 = b0 / a0;
        Coeffs.b1 = b1 / a0;
        Coeffs.b2 = b2 / a0;
        Coeffs.a0 = 1;
        Coeffs.a1 = a1 / a0;
        Coeffs.a2 = a2 / a0;
    }

    /// <summary>
    /// Same terms as MakeLowShelf with the cos-term signs swapped. A gain of 0 dB also gives a flat
    /// filter here.
    /// </summary>
    private void MakeHighShelf(float frequency, float q, float gain)
    {
        q = 0.707f; // Hack for DREAM02.
        double A = Math.Pow(10, gain / 40.0f);
        double k_A = A - 1;
        double k_a = A + 1;
        double w0 = 2 * Math.PI * frequency / SAMPLE_RATE;
        double cos_b = Math.Cos(w0);
        double alpha = Math.Sin(w0) * Math.Sqrt(A) / q;
        double k_a_alpha = k_a * alpha;
        double k_A_cos_b = k_A * cos_b;
        double b0 = A * (k_a + k_A_cos_b + k_a_alpha);
        double b1 = A * -2 * (k_A + k_a * cos_b);
        double b2 = A * (k_a + k_A_cos_b - k_a_alpha);
        double a0 = k_a - k_A_cos_b + k_a_alpha;
        double a1 = 2 * (k_A - k_a * cos_b);
        double a2 = k_a - k_A_cos_b - k_a_alpha;
        Coeffs.b0 = b0 / a0;
        Coeffs.b1 = b1 / a0;
        Coeffs.b2 = b2 / a0;
        Coeffs.a0 = 1;
        Coeffs.a1 = a1 / a0;
        Coeffs.a2 = a2 / a0;
    }

    /// <summary>
    /// At 0 dB, alpha_A equals alpha_over_A and the filter is flat. At the frequency itself, the
    /// magnitude is A*A; for example, 6 dB gives A ≈ 1.413 and a magnitude of about 2.0.
    /// </summary>
    private void MakePeak(float frequency, float q, float gain)
    {
        double A = Math.Pow(10, gain / 40.0f);
        double w0 = 2 * Math.PI * frequency / SAMPLE_RATE;
        double alpha = Math.Sin(w0) / (2.0f * q);
        double coswo = -2 * Math.Cos(w0);
        double alpha_A = alpha * A;
        double alpha_over_A = alpha / A;
        double b0 = 1 + alpha_A;
        double b1 = coswo;
        double b2 = 1 - alpha_A;
        double a0 = 1 + alpha_over_A;
        double a1 = coswo;
        double a2 = 1 - alpha_over_A;
        Coeffs.b0 = b0 / a0;
        Coeffs.b1 = b1 / a0;
        Coeffs.b2 = b2 / a0;
        Coeffs.a0 = 1;
        Coeffs.a1 = a1 / a0;
        Coeffs.a2 = a2 / a0;
    }

    /// <summary>
    /// Uses sin squared of pi*f/48000 (written as 2*pi*f/96000) and assumes a0 is 1. At 0 Hz it
    /// reduces to |b0+b1+b2| / |1+a1+a2|. The result is a linear ratio, not decibels.
    /// </summary>
    public double GetMagnitudeForFrequency(float frequency)
    {
        double sin = Math.Pow(Math.Sin(Math.PI * frequency * 2 / 96000), 2);

        double numerator = Math.Pow(Coeffs.b0 + Coeffs.b1 + Coeffs.b2, 2) - 4 * (Coeffs.b0 * Coeffs.b1 + 4 * Coeffs.b0 * Coeffs.b2 + Coeffs.b1 * Coeffs.b2) * sin + 16 * Coeffs.b0 * Coeffs.b2 * sin * sin;
        double denominator = Math.Pow(1 + Coeffs.a1 + Coeffs.a2, 2) - 4 * (Coeffs.a1 + 4 * Coeffs.a2 + Coeffs.a1 * Coeffs.a2) * sin + 16 * Coeffs.a2 * sin * sin;
        double result = numerator / denominator;

        // Rounding can push the ratio just below zero near a response zero, and Math.Sqrt would
        // then return NaN.
        if (result < 0)
        {
            result = 0;
        }
        return Math.Sqrt(result);
    }


}
