namespace GARTALIN.Helpers;

/// <summary>
/// A unit a level or threshold can be shown in, and the conversions between the DSP (dream) value in dB
/// and that unit.
/// Inputs: 0 dB on the DSP is +10 dBu at the input. Outputs: 0 dB is +36 dBu at the output, 6 dB more
/// in a Hi-Z mode (amp config); power is into 8 Ω, or 4 Ω when the limiter config is set.
/// </summary>
public class DisplayUnitOption(Constants.LevelDisplayUnit displayUnit, string unitDisplay)
{
    private const double INPUT_DBU_AT_0DB = 10;
    private const double OUTPUT_DBU_AT_0DB = 36;
    private const double HIZ_GAIN_DB = 6;
    private const double DBU_REFERENCE_VOLTS = 0.7746;
    private const double DBV_BELOW_DBU = 2.218;
    private const double INPUT_LOAD_OHMS = 600;

    public Constants.LevelDisplayUnit DisplayUnit { get; } = displayUnit;
    public string UnitDisplay { get; } = unitDisplay;

    public override string ToString() => UnitDisplay;

    public static double ConvertInputDreamToUnit(double dream, Constants.LevelDisplayUnit unit)
        => FromDream(dream, unit, INPUT_DBU_AT_0DB, INPUT_LOAD_OHMS, 1000);

    public static double ConvertInputUnitToDream(double value, Constants.LevelDisplayUnit unit)
        => ToDream(value, unit, INPUT_DBU_AT_0DB, INPUT_LOAD_OHMS, 1000);

    public static double ConvertOutputDreamToUnit(double dream, Constants.LevelDisplayUnit unit, bool ampConfig, bool limiterConfig)
        => FromDream(dream, unit, OutputOffset(ampConfig), OutputLoad(limiterConfig), 1);

    public static double ConvertOutputUnitToDream(double value, Constants.LevelDisplayUnit unit, bool ampConfig, bool limiterConfig)
        => ToDream(value, unit, OutputOffset(ampConfig), OutputLoad(limiterConfig), 1);

    private static double OutputOffset(bool ampConfig) => OUTPUT_DBU_AT_0DB + (ampConfig ? HIZ_GAIN_DB : 0);

    private static double OutputLoad(bool limiterConfig) => limiterConfig ? 4 : 8;

    private static double FromDream(double dream, Constants.LevelDisplayUnit unit, double dbuAt0dB, double loadOhms, double powerScale)
    {
        double dbu = dream + dbuAt0dB;
        double volts = DBU_REFERENCE_VOLTS * Math.Pow(10, dbu / 20);
        return unit switch
        {
            Constants.LevelDisplayUnit.Volts => dbu,
            Constants.LevelDisplayUnit.VoltsPerRpfn => dbu - DBV_BELOW_DBU,
            Constants.LevelDisplayUnit.VoltsRms => volts,
            Constants.LevelDisplayUnit.MilliwattsInto => volts * volts / loadOhms * powerScale,
            _ => dream,
        };
    }

    private static double ToDream(double value, Constants.LevelDisplayUnit unit, double dbuAt0dB, double loadOhms, double powerScale)
    {
        double volts = unit == Constants.LevelDisplayUnit.MilliwattsInto
            ? Math.Sqrt(Math.Max(value, 0) / powerScale * loadOhms)
            : value;
        return unit switch
        {
            Constants.LevelDisplayUnit.Volts => value - dbuAt0dB,
            Constants.LevelDisplayUnit.VoltsPerRpfn => value + DBV_BELOW_DBU - dbuAt0dB,
            Constants.LevelDisplayUnit.VoltsRms or Constants.LevelDisplayUnit.MilliwattsInto
                => 20 * Math.Log10(volts / DBU_REFERENCE_VOLTS) - dbuAt0dB,
            _ => value,
        };
    }
}
