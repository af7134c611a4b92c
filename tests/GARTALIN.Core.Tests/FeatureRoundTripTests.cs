/*
 * Writes settings through one connection's features, drops the connection, and reads them through
 * a new connection's features, so each value must survive the trip to the simulated unit and back.
 * The channel tests cover gain, filters, delay and phase, dynamics, limiter mode, crossover and EQ
 * bands. Three further tests cover how crossover flags and band types are read and encoded. The
 * helpers at the end set and write values, read a list of features, and compare the results.
 */
using GARTALIN.Core.Features;
using GARTALIN.Core.Features.EQ;
using GARTALIN.Core.Features.USB;
using GARTALIN.Core.Services;
using Xunit;

namespace GARTALIN.Core.Tests;

/// <summary>
/// Settings written through one connection's features are read back by the next connection's.
/// </summary>
public class FeatureRoundTripTests : UnitSession
{
    [Fact]
    public void Input_channel_settings_are_written_and_read_back()
    {
        var device = Connect();
        // Position 1 picks the second input channel, so the channel index is carried through
        // rather than always the first.
        var input = device.GetFeatures<InputChannel>().Single(c => c.Position == 1);
        input.InputGain.GainDB = -6;
        input.InputGain.SetFeatureInfo();
        input.HighPassFilter.Enabled = true;
        input.HighPassFilter.Frequency = 120;
        input.HighPassFilter.SetFeatureInfo();
        Set(input.DelayPhase, enabled: true, phase: true, time: 960);
        var comp = input.Compressor;
        comp.Enabled = true; comp.Threshold = -12.5; comp.Ratio = 4; comp.Attack = 10; comp.Release = 200;
        comp.SetFeatureInfo();
        SetBand(input.EQ, 2, EQType.Peak, 2000, 2, -3);
        var source = device.GetFeature<IInputSource>()!;
        // Routes the second input to source 1 while the first keeps 0, which reads back as [0, 1].
        source.InputSource[1] = 1;
        source.SetFeatureInfo();

        // Reconnect makes new feature objects, so the reads below can get these values only from
        // the unit.
        device = Reconnect();
        input = device.GetFeatures<InputChannel>().Single(c => c.Position == 1);
        // Nothing on the new connection is read until this point, and each feature written above
        // is read once.
        ReadAll(input.InputGain, input.HighPassFilter, input.DelayPhase, input.Compressor, input.EQ, device.GetFeature<IInputSource>()!);

        Assert.Equal(-6, input.InputGain.GainDB);
        Assert.True(input.HighPassFilter.Enabled);
        Assert.Equal(120, input.HighPassFilter.Frequency);
        AssertDelay(input.DelayPhase, true, true, 960);
        AssertDynamics(input.Compressor, -12.5, 4, 10, 200);
        AssertBand(input.EQ, 2, EQType.Peak, 2000, 2, -3);
        Assert.Equal([0, 1], device.GetFeature<IInputSource>()!.InputSource);
    }

    [Fact]
    public void Output_channel_settings_are_written_and_read_back()
    {
        var output = Connect().GetFeatures<OutputChannel>().Single(c => c.Position == 0);
        Set(output.DelayPhase, enabled: true, phase: false, time: 480);
        var peak = output.PeakLimiter;
        peak.Enabled = true; peak.Threshold = -10; peak.Attack = 5; peak.Release = 100;
        peak.SetFeatureInfo();
        var rms = output.RMSLimiter;
        rms.Enabled = true; rms.Threshold = -12; rms.Attack = 50; rms.Release = 500;
        rms.SetFeatureInfo();
        output.LimiterMode.Mode = true;
        output.LimiterMode.PowerSavingEnabled = true;
        output.LimiterMode.SetFeatureInfo();
        var xover = output.Crossover;
        xover.HpfEnabled = true; xover.HighPassType = CrossOverType.BW24; xover.HighPassFrequency = 80;
        xover.LpfEnabled = true; xover.LowPassType = CrossOverType.LR24; xover.LowPassFrequency = 8000;
        xover.SetFeatureInfo();
        SetBand(output.EQ, 14, EQType.HighShelf, 8000, 0.7f, 4);

        output = Reconnect().GetFeatures<OutputChannel>().Single(c => c.Position == 0);
        ReadAll(output.DelayPhase, output.PeakLimiter, output.RMSLimiter, output.LimiterMode, output.Crossover, output.EQ);

        AssertDelay(output.DelayPhase, true, false, 480);
        // The limiters read back a ratio of 32768, although no ratio was set on them.
        AssertDynamics(output.PeakLimiter, -10, 32768, 5, 100);
        AssertDynamics(output.RMSLimiter, -12, 32768, 50, 500);
        Assert.True(output.LimiterMode.Mode);
        Assert.True(output.LimiterMode.PowerSavingEnabled);
        Assert.Equal((CrossOverType.BW24, 80f), (output.Crossover.HighPassType, output.Crossover.HighPassFrequency));
        Assert.Equal((CrossOverType.LR24, 8000f), (output.Crossover.LowPassType, output.Crossover.LowPassFrequency));
        AssertBand(output.EQ, 14, EQType.HighShelf, 8000, 0.7f, 4);
    }

    [Fact]
    public void Crossover_bands_the_unit_reports_flat_are_read_as_disabled()
    {
        var crossover = Connect().GetFeatures<OutputChannel>().Single(c => c.Position == 0).Crossover;

        // Nothing was written to this crossover, so every band the unit reports is flat and must
        // read as disabled.
        crossover.ReadFeatureInfo();

        Assert.All(crossover.Bands, band => Assert.False(band.Enabled));
    }

    [Fact]
    public void Second_order_shelf_band_is_written_back_as_second_order()
    {
        // The band is built from raw USB data of the second-order low-shelf type. Converting it
        // back must give the same type code, not a first-order one.
        var band = new EQBand(new UsbBand { Type = EQDreamType._BIQUAD_FILTER_LS2, Frequency = 100, Q = 0.707f, Gain = 3 }, null!, 0);

        // The first short of the USB data holds the filter type.
        Assert.Equal((short)EQDreamType._BIQUAD_FILTER_LS2, UsbBand.GetUsbDataFromEQBand(band)[0]);
    }

    [Fact]
    public void Crossover_read_follows_the_unit_into_and_out_of_single_slope()
    {
        // One crossover writes and another reads the same channel on one service, so the reader's
        // state comes only from the unit.
        var usb = new UsbService();
        Assert.True(usb.ConnectToDevice(0));
        var writer = new UsbCrossover(0, usb);
        var reader = new UsbCrossover(0, usb);
        writer.HpfEnabled = true; writer.HighPassFrequency = 80; writer.HighPassType = CrossOverType.BW48;
        writer.SingleSlope = writer.SingleSlopeIsHighPass = true;
        writer.SetFeatureInfo();

        reader.ReadFeatureInfo();
        Assert.True(reader.SingleSlope && reader.SingleSlopeIsHighPass);

        writer.HighPassType = CrossOverType.BW24;
        // After switching back to BW24 and clearing both flags, the reader must clear them too, so
        // a read has to leave single slope as well as enter it.
        writer.SingleSlope = writer.SingleSlopeIsHighPass = false;
        writer.SetFeatureInfo();
        reader.ReadFeatureInfo();
        Assert.False(reader.SingleSlope || reader.SingleSlopeIsHighPass);
    }

    /// <summary>
    /// Sets all three delay values before a single write.
    /// </summary>
    private static void Set(IDelayPhase delay, bool enabled, bool phase, int time)
    {
        delay.Enabled = enabled; delay.Phase = phase; delay.Time = time;
        delay.SetFeatureInfo();
    }

    private static void SetBand(IBiquadEqualiser eq, int index, EQType type, float frequency, float q, float gain)
    {
        // The equaliser itself is enabled and written before the band, because AssertBand also
        // checks eq.Enabled after reconnecting.
        eq.Enabled = true;
        eq.SetFeatureInfo();
        var band = eq.Bands[index];
        band.Enabled = true; band.Type = type; band.Frequency = frequency; band.Q = q; band.Gain = gain;
        band.UpdateEQ(band);
    }

    private static void ReadAll(params IFeature[] features)
    {
        foreach (var feature in features)
            feature.ReadFeatureInfo();
    }

    private static void AssertDelay(IDelayPhase delay, bool enabled, bool phase, int time)
        => Assert.Equal((enabled, phase, time), (delay.Enabled, delay.Phase, delay.Time));

    /// <summary>
    /// The ratio must match to 0.01. Every checked feature must come back enabled.
    /// </summary>
    private static void AssertDynamics(ICompressorLimiter dynamics, double threshold, double ratio, double attack, double release)
    {
        Assert.True(dynamics.Enabled);
        Assert.Equal(threshold, dynamics.Threshold);
        Assert.Equal(ratio, dynamics.Ratio, 0.01);
        // Attack and release are stored in whole device steps.
        Assert.Equal(attack, dynamics.Attack, 0.3);
        Assert.Equal(release, dynamics.Release, 0.5);
    }

    private static void AssertBand(IBiquadEqualiser eq, int index, EQType type, float frequency, float q, float gain)
    {
        Assert.True(eq.Enabled);
        var band = eq.Bands[index];
        // Type, frequency, Q and gain must come back exactly, with no tolerance, for these inputs.
        Assert.Equal((type, frequency, q, gain), (band.Type, band.Frequency, band.Q, band.Gain));
    }
}
