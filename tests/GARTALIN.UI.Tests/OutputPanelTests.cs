using Avalonia.Headless.XUnit;
using GARTALIN.Core.Features.EQ;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels.Controls;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.UI.Tests;

public class OutputPanelTests : PanelSession
{
    [AvaloniaTheory]
    [InlineData(CrossOverType.BW24, CrossOverType.LR24, -24.1, -24.6)]
    // A high-pass slope of three biquads is a single slope: all of it must reach the unit.
    [InlineData(CrossOverType.BW36, CrossOverType.None, -36.1, 0)]
    public void Crossover_types_and_frequencies_reach_the_unit_read_back_and_draw_their_curve(
        CrossOverType highPass, CrossOverType lowPass, double dbOctaveBelowHighPass, double dbOctaveAboveLowPass)
    {
        var crossover = new OutputChannelViewModel(1).OutputEQVM.CrossoverVM!;
        crossover.IsHPFEnabled = true;
        crossover.HighPassType = highPass;
        crossover.HighPassFrequency = 160;
        crossover.IsLPFEnabled = lowPass != CrossOverType.None;
        crossover.LowPassType = lowPass;
        crossover.LowPassFrequency = 640;
        Assert.Contains(highPass, crossover.CrossoverTypes);

        Reconnect();
        var eq = new OutputChannelViewModel(1).OutputEQVM;
        crossover = eq.CrossoverVM!;
        Assert.Equal((true, highPass, 160f), (crossover.IsHPFEnabled, crossover.HighPassType, crossover.HighPassFrequency));
        Assert.Equal((lowPass != CrossOverType.None, lowPass), (crossover.IsLPFEnabled, crossover.LowPassType));
        Assert.Equal(dbOctaveBelowHighPass, CurveAt(eq, 80), 0.3);
        Assert.Equal(dbOctaveAboveLowPass, CurveAt(eq, 1280), 0.3);
    }

    [AvaloniaFact]
    public void Output_EQ_band_edited_in_the_dialog_is_held_by_the_unit()
    {
        var eq = new OutputChannelViewModel(0).OutputEQVM;
        eq.IsEnabled = true;
        var dialog = OpenEQDialog(eq);
        Assert.Equal(15, dialog.Bands.Count);
        Edit(dialog.Bands[9], EQType.Notch, 120, 0, 5);
        WindowManager.DialogManager.DismissDialog();

        Reconnect();
        eq = new OutputChannelViewModel(0).OutputEQVM;
        Assert.True(eq.IsEnabled);
        AssertBand(OpenEQDialog(eq).Bands[9], true, EQType.Notch, 120, 0, 5);
    }

    [AvaloniaFact]
    public void Phase_and_delay_are_kept_by_the_unit()
    {
        var delay = new OutputChannelViewModel(1).PhaseDelayVM;
        delay.PhaseEnabled = true;
        delay.DelayEnabled = true;
        delay.DelayTimeMeters = 1.5;
        Reconnect();
        delay = new OutputChannelViewModel(1).PhaseDelayVM;
        Assert.Equal((true, true), (delay.PhaseEnabled, delay.DelayEnabled));
        Assert.Equal(1.5, delay.DelayTimeMeters, 0.02);
    }

    [AvaloniaFact]
    public void Limiter_mode_and_the_unit_wide_power_sharing_on_output_1_are_kept_by_the_unit()
    {
        var limiters = new OutputChannelViewModel(0).OutputLimitersVM;
        Assert.True(limiters.ShowPowerSharing);
        limiters.PowerSavingEnabled = true;
        Assert.Equal("Stop", limiters.PowerSharingText);
        Reconnect();
        limiters = new OutputChannelViewModel(0).OutputLimitersVM;
        Assert.True(limiters.PowerSavingEnabled);
        Assert.False(new OutputChannelViewModel(1).OutputLimitersVM.ShowPowerSharing);

        limiters.LimiterMode = true;
        Assert.False(limiters.ShowPowerSharing);
        Reconnect();
        Assert.True(new OutputChannelViewModel(0).OutputLimitersVM.LimiterMode);
    }

    [AvaloniaFact]
    public void Peak_and_RMS_limiter_values_round_trip_through_their_encodings()
    {
        var limiters = new OutputChannelViewModel(0).OutputLimitersVM;
        limiters.LimiterMode = true;
        (CompressorLimiterViewModel vm, double threshold, double attack, double release)[] settings =
            [(limiters.PeakLimitVM, -20, 5, 0.1), (limiters.RmsLimitVM, -24, 50, 0.5)];
        foreach (var (vm, threshold, attack, release) in settings)
        {
            vm.IsEnabled = true;
            vm.Threshold = threshold;
            vm.Attack = attack;
            vm.Release = release;
        }

        Reconnect();
        limiters = new OutputChannelViewModel(0).OutputLimitersVM;
        foreach (var ((_, threshold, attack, release), vm) in settings.Zip([limiters.PeakLimitVM, limiters.RmsLimitVM]))
        {
            Assert.Equal((true, threshold), (vm.IsEnabled, vm.Threshold));
            // Attack and release are stored in whole device steps.
            Assert.Equal(attack, vm.Attack, 0.3);
            Assert.Equal(release, vm.Release, 0.001);
        }
    }

    [AvaloniaFact]
    public void Level_reading_reaches_the_output_meter()
    {
        var meter = new OutputChannelViewModel(1).Level;
        SimulatedUnit.Levels = [0, 0, 0, 52];
        WaitFor(() => meter.Level == -6);
    }
}
