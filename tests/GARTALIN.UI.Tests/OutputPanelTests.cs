/*
 * Exercises the output channel's crossover and limiters against the simulated unit. Each test
 * writes values through an OutputChannelViewModel's EQ or limiter view models and calls Reconnect
 * from PanelSession. It then builds new view models, so matching values show that the unit kept
 * them and reports them back. Curve checks sample the drawn total response at chosen frequencies
 * through CurveAt, within 0.3 dB.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using GARTALIN.Core.Features.EQ;
using GARTALIN.Helpers;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels.Panels;
using GARTALIN.UI.ViewModels.Controls;
using Xunit;

namespace GARTALIN.UI.Tests;

public class OutputPanelTests : PanelSession
{
    /// <summary>
    /// Each row sets a 160 Hz high pass and a 640 Hz low pass. It gives the expected level one
    /// octave below the high pass (80 Hz) and one octave above the low pass (1280 Hz). For the None
    /// row the low pass stays off, so 1280 Hz is expected flat at 0 dB.
    /// </summary>
    [AvaloniaTheory]
    [InlineData(CrossOverType.BW24, CrossOverType.LR24, -24.1, -24.6)]
    // A high-pass slope of three biquads is a single slope: all of it must reach the unit.
    [InlineData(CrossOverType.BW36, CrossOverType.None, -36.1, 0)]
    public void Crossover_types_and_frequencies_reach_the_unit_read_back_and_draw_their_curve(
        CrossOverType highPass, CrossOverType lowPass, double dbOctaveBelowHighPass, double dbOctaveAboveLowPass)
    {
        var eq = new OutputChannelViewModel(1).OutputEQVM;
        var crossover = eq.CrossoverVM!;
        var dialog = OpenEQDialog(eq);
        crossover.IsHPFEnabled = true;
        crossover.HighPassType = highPass;
        crossover.HighPassFrequency = 160;
        // The low pass is enabled only when the row names a type for it.
        crossover.IsLPFEnabled = lowPass != CrossOverType.None;
        crossover.LowPassType = lowPass;
        crossover.LowPassFrequency = 640;
        Assert.Contains(highPass, crossover.CrossoverTypes);
        // The open EQ dialog's total takes the crossover in as it changes.
        Assert.Equal(dbOctaveBelowHighPass, CurveAt(dialog.GraphViewModel, 80), 0.3);
        WindowManager.DialogManager.DismissDialog();

        Reconnect();
        eq = new OutputChannelViewModel(1).OutputEQVM;
        crossover = eq.CrossoverVM!;
        // The frequency is compared as 160f, so HighPassFrequency holds a float.
        Assert.Equal((true, highPass, 160f), (crossover.IsHPFEnabled, crossover.HighPassType, crossover.HighPassFrequency));
        Assert.Equal((lowPass != CrossOverType.None, lowPass), (crossover.IsLPFEnabled, crossover.LowPassType));
        // This time the curve comes from the EQ view model rebuilt from read-back values, not from
        // the dialog that saw the changes happen.
        Assert.Equal(dbOctaveBelowHighPass, CurveAt(eq, 80), 0.3);
        Assert.Equal(dbOctaveAboveLowPass, CurveAt(eq, 1280), 0.3);
    }

    [AvaloniaFact]
    public void Crossover_frequencies_set_from_another_view_are_shown()
    {
        // This is one of two separate view models for channel 0, and it only listens. The change
        // is made on the other one.
        var shown = new OutputChannelViewModel(0).OutputEQVM.CrossoverVM!;
        var changed = new List<string?>();
        shown.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        // Setting the frequency on a second instance must raise PropertyChanged on the first, so
        // both views follow the same channel state.
        new OutputChannelViewModel(0).OutputEQVM.CrossoverVM!.HighPassFrequency = 160;

        Assert.Contains(nameof(shown.HighPassFrequency), changed);
    }

    [AvaloniaFact]
    public void Limiter_mode_and_the_unit_wide_power_sharing_on_output_1_are_kept_by_the_unit()
    {
        var limiters = new OutputChannelViewModel(0).OutputLimitersVM;
        // Power sharing is offered on channel 0 only: channel 1 shows false below, and turning on
        // LimiterMode hides it here too.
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
        // LimiterMode is switched on before the peak and RMS limiters are set.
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
        // Zip pairs each written row with the new view model in the same order, peak first and
        // then RMS.
        foreach (var ((_, threshold, attack, release), vm) in settings.Zip([limiters.PeakLimitVM, limiters.RmsLimitVM]))
        {
            Assert.Equal((true, threshold), (vm.IsEnabled, vm.Threshold));
            // Attack and release are stored in whole device steps.
            Assert.Equal(attack, vm.Attack, 0.3);
            Assert.Equal(release, vm.Release, 0.001);
        }
    }

    [AvaloniaFact]
    public void A_display_unit_change_sends_no_limiter_threshold_to_the_unit()
    {
        // Channel 1's RMS limiter is set to -30 before the limiter control is bound to it.
        var rms = new OutputChannelViewModel(1).OutputLimitersVM.RmsLimitVM;
        rms.Threshold = -30;
        var window = new Window { Content = new LimiterCompressor { DataContext = rms } };
        window.Show();
        // -30 lies outside the dBu slider's range, which the slider takes on before the threshold.
        new SettingsPanelViewModel().SelectedOutputDisplayUnit = Constants.OutputDisplayUnits.First(u => u.DisplayUnit == Constants.LevelDisplayUnit.Volts);
        window.Close();

        // A new device object reads position 1's RMS limiter straight from the unit. This bypasses
        // the view models, so the check sees only what was sent.
        var limiter = Connect().GetFeatures<GARTALIN.Core.Features.OutputChannel>().Single(c => c.Position == 1).RMSLimiter;
        limiter.ReadFeatureInfo();
        Assert.Equal(-30, limiter.Threshold);
    }
}
