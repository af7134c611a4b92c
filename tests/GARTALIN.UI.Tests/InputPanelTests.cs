/*
 * Exercises the input and output channel features against the simulated unit. Each change is made
 * through a view model, the unit is reconnected, and a new view model must read the value back.
 * PanelSession connects before each test and, afterwards, dismisses any dialog left open, since
 * WindowManager's dialog manager is shared. Its helpers open a channel's EQ dialog, edit bands and
 * read a graph's total curve at a frequency. PanelViewTests instead shows the MainWindow, moves
 * between panels through the menu and clicks or drags with headless mouse input, waiting for slide
 * animations and chart redraws before acting.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Core;
using GARTALIN.Core.Features.EQ;
using GARTALIN.Helpers;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Controls.EQ;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels;
using GARTALIN.UI.ViewModels.Controls;
using GARTALIN.UI.ViewModels.Controls.EQ;
using GARTALIN.UI.ViewModels.Controls.Input;
using GARTALIN.UI.Views;
using GARTALIN.Updater;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.UI.Tests;

/// <summary>
/// Each test starts connected to a fresh stand-in unit; a reconnect makes every feature read from the unit.
/// </summary>
public abstract class PanelSession : UnitTestBase
{
    protected PanelSession() => Connect();

    public override void Dispose()
    {
        // WindowManager's dialog manager is static, so an open dialog would otherwise still be up
        // in the next test.
        WindowManager.DialogManager.DismissDialog();
        Dispatcher.UIThread.RunJobs();
        base.Dispose();
    }

    /// <summary>Connecting drops the connection first.</summary>
    protected static void Reconnect() => Connect();

    /// <summary>The channel graph's total curve, in dB, at the plotted frequency nearest to hz.</summary>
    protected static double CurveAt(ChannelEQViewModel eq, double hz) => CurveAt(eq.GraphViewModel, hz);

    /// <summary>A graph's total curve (its first series, as in the channel graph and the EQ dialog), in dB, at the plotted frequency nearest to hz.</summary>
    protected static double CurveAt(EQGraphViewModel graph, double hz)
    {
        // The first series holds one point per default frequency, in the same order, so an index
        // into one is an index into the other.
        var points = ((LineSeries<EQPoint>)graph.Series[0]).Values!;
        var frequencies = EQGraphConstants.DefaultFrequencies;
        // Picks the frequency closest on a log scale: with neighbours 40 and 63 Hz, 50 Hz gives
        // |ln 0.8| ≈ 0.22 against |ln 1.26| ≈ 0.23, so 40 is chosen; on a tie MinBy and IndexOf
        // both keep the earlier one.
        int index = Array.IndexOf(frequencies, frequencies.MinBy(f => Math.Abs(Math.Log(f / hz))));
        return points.ElementAt(index).Y!.Value;
    }

    /// <summary>Opens the channel's EQ dialog as its Configuration button does and returns its view model.</summary>
    protected static EQDialogViewModel OpenEQDialog(ChannelEQViewModel eq)
    {
        eq.ShowEQDialog();
        // The active dialog's ViewModel property holds the EQDialog view, whose DataContext is the
        // view model returned.
        var dialog = (EQDialog)((Dialog)WindowManager.DialogManager.ActiveDialog!).ViewModel!;
        return (EQDialogViewModel)dialog.DataContext!;
    }

    protected static void Edit(EQBandViewModel band, EQType type, float frequency, float gain, float q)
    {
        band.IsEnabled = true;
        band.Type = type;
        band.Frequency = frequency;
        band.Gain = gain;
        band.Q = q;
    }

    /// <summary>
    /// Comparing tuples reports all five values at once when the assertion fails.
    /// </summary>
    protected static void AssertBand(EQBandViewModel band, bool enabled, EQType type, float frequency, float gain, float q)
        => Assert.Equal((enabled, type, frequency, gain, q), (band.IsEnabled, band.Type, band.Frequency, band.Gain, band.Q));
}

public class InputPanelTests : PanelSession
{
    [AvaloniaFact]
    public void Gain_slider_and_sensitivity_choice_are_kept_by_the_unit()
    {
        // Channel 1's gain is set through a throwaway view model and must come back from the unit
        // after a reconnect.
        new InputChannelViewModel(1).InputGainVM.GainDB = -6;
        Reconnect();
        var gain = new InputChannelViewModel(1).InputGainVM;
        Assert.Equal(-6, gain.GainDB);

        gain.InputSensitivity = InputGainViewModel.InputSensitivityTypes.First(s => s.StringName == "-10dBv");
        Reconnect();
        // After the -10dBv sensitivity is chosen, the gain reads back as 12 dB on reconnect.
        Assert.Equal(12, new InputChannelViewModel(1).InputGainVM.GainDB);
    }

    [AvaloniaFact]
    public void Phase_and_delay_in_ms_or_metres_are_kept_by_the_unit()
    {
        var delay = new InputChannelViewModel(0).PhaseDelayVM;
        delay.PhaseEnabled = true;
        delay.DelayEnabled = true;
        delay.DelayTimeMs = 2.5;
        Reconnect();
        delay = new InputChannelViewModel(0).PhaseDelayVM;
        Assert.Equal((true, true, 2.5), (delay.PhaseEnabled, delay.DelayEnabled, delay.DelayTimeMs));

        // A delay set in metres must read back in metres after the reconnect.
        delay.DelayTimeMeters = 3;
        Reconnect();
        // The metre value is compared within 0.02 rather than exactly.
        Assert.Equal(3, new InputChannelViewModel(0).PhaseDelayVM.DelayTimeMeters, 0.02);
    }

    [AvaloniaFact]
    public void High_pass_filter_is_kept_by_the_unit_and_drawn_on_the_channel_graph_and_in_the_open_EQ_dialog()
    {
        var eq = new InputChannelViewModel(1).InputEQVM;
        var dialog = OpenEQDialog(eq);
        // With the high-pass off, the curve at 50 Hz is flat at 0 dB.
        Assert.Equal(0, CurveAt(eq, 50), 0.01);
        eq.HPF.IsEnabled = true;
        eq.HPF.Frequency = 150;
        // A 150 Hz high-pass pulls 50 Hz below -15 dB on both the channel graph and the open
        // dialog's graph, with no further calls.
        Assert.True(CurveAt(eq, 50) < -15);
        Assert.True(CurveAt(dialog.GraphViewModel, 50) < -15);
        WindowManager.DialogManager.DismissDialog();

        Reconnect();
        eq = new InputChannelViewModel(1).InputEQVM;
        Assert.Equal((true, 150.0), (eq.HPF.IsEnabled, eq.HPF.Frequency));
        Assert.True(CurveAt(eq, 50) < -15);
    }

    [AvaloniaFact]
    public void EQ_dialog_reset_band_and_reset_all_restore_the_defaults_on_the_unit()
    {
        var eq = new InputChannelViewModel(0).InputEQVM;
        eq.IsEnabled = true;
        var dialog = OpenEQDialog(eq);
        dialog.SelectedBandIndex = 0;   // as the dialog's band tabs do once shown
        Edit(dialog.Bands[2], EQType.Peak, 2000, 6, 3);
        Edit(dialog.Bands[5], EQType.Notch, 500, 0, 8);
        // Band 2 peaks by +6 dB at 2 kHz, so the channel curve there exceeds 5 dB.
        Assert.True(CurveAt(eq, 2000) > 5);
        // Band 2 is not the selected band: the dialog's total draws it all the same.
        Assert.True(CurveAt(dialog.GraphViewModel, 2000) > 5);

        // A reset band goes back to disabled, Flat, 1000 Hz, 0 dB and Q 1, and the curve at 2 kHz
        // falls back to about 0.
        dialog.Bands[2].OnBandReset();
        AssertBand(dialog.Bands[2], false, EQType.Flat, 1000, 0, 1);
        Assert.Equal(0, CurveAt(eq, 2000), 0.5);
        WindowManager.DialogManager.DismissDialog();

        Reconnect();
        eq = new InputChannelViewModel(0).InputEQVM;
        dialog = OpenEQDialog(eq);
        AssertBand(dialog.Bands[2], false, EQType.Flat, 1000, 0, 1);
        // Band 5 was never reset, so its notch must still be on the unit.
        AssertBand(dialog.Bands[5], true, EQType.Notch, 500, 0, 8);

        // ResetEQ restores every band to the same defaults, which is checked after another
        // reconnect.
        dialog.ResetEQ();
        WindowManager.DialogManager.DismissDialog();
        Reconnect();
        dialog = OpenEQDialog(new InputChannelViewModel(0).InputEQVM);
        Assert.All(dialog.Bands, band => AssertBand(band, false, EQType.Flat, 1000, 0, 1));
    }

    [AvaloniaFact]
    public void A_band_curve_hidden_while_one_band_is_shown_is_shown_again_once_all_bands_are_shown()
    {
        var line = new EQLineSeries(SkiaSharp.SKColors.Red);
        try
        {
            ConfigManager.Config.EQ_ShowAllBands = false;
            // Hides the band line while one band is shown, then shows it again once all bands are,
            // and checks that the series comes back visible.
            line.SetLineSeriesVisible(false);
            ConfigManager.Config.EQ_ShowAllBands = true;
            line.SetLineSeriesVisible(true);
            Assert.True(line.LineSeries.IsVisible);
        }
        finally
        {
            // ConfigManager.Config is shared, so the show-all setting is put back even when the
            // assertion fails.
            ConfigManager.Config.EQ_ShowAllBands = true;
        }
    }

    [AvaloniaFact]
    public void Compressor_values_round_trip_in_the_display_unit_chosen_in_Settings()
    {
        // UnitTestBase puts the display units back afterwards.
        ConfigManager.Config.InputDisplayUnit = Constants.LevelDisplayUnit.Volts;
        ConfigManager.Save();
        var comp = new InputChannelViewModel(1).InputCompVM;
        comp.IsEnabled = true;
        comp.Threshold = -10;
        comp.Ratio = 4;
        comp.Attack = 20;
        comp.Release = 0.5;
        Reconnect();
        comp = new InputChannelViewModel(1).InputCompVM;
        // The threshold reads back as -10 in dBu, the unit chosen above, along with the enable
        // state and ratio.
        Assert.Equal(("dBu", true, -10.0, 4.0), (comp.UnitType, comp.IsEnabled, comp.Threshold, comp.Ratio));
        // Attack and release are stored in whole device steps.
        Assert.Equal(20, comp.Attack, 0.01);
        Assert.Equal(0.5, comp.Release, 0.001);
    }
}

/// <summary>
/// The panels in the program's window, connected to the stand-in unit.
/// </summary>
public class PanelViewTests : PanelSession
{
    /// <summary>
    /// Field initialisers run before the constructor body, so _vm exists when the window is built.
    /// </summary>
    private readonly MainWindowViewModel _vm = new();
    private readonly MainWindow _window;

    public PanelViewTests()
    {
        _window = new MainWindow { DataContext = _vm, Width = 1400, Height = 1100 };
        _window.Show();
        // Waits until the main view has switched to the menu before any test uses it.
        WaitFor(() => _vm.MainView is MenuView);
    }

    public override void Dispose()
    {
        // DeviceManager and ErrorManager outlive the window, so their handlers are removed here;
        // otherwise a later test's events would reach this closed window.
        DeviceManager.Instance.OnConnectionChanged -= _vm.OnDeviceConnected;
        ErrorManager.OnErrorOccurred -= _window.HandleError;
        // Toasts live on the shared ToastManager and are cleared for the next test.
        WindowManager.ToastManager.DismissAll();
        // Each test has its own window on the shared managers: this one lets go of them.
        _window.DataContext = null;
        _window.Close();
        base.Dispose();
    }

    private T Find<T>(Visual root, Func<T, bool>? match = null) where T : Control
    {
        // Layout is brought up to date first so templates are applied and visibility is current;
        // First throws if nothing visible matches.
        _window.UpdateLayout();
        return root.GetVisualDescendants().OfType<T>().First(c => c.IsEffectivelyVisible && (match?.Invoke(c) ?? true));
    }

    private void Click(Control control)
    {
        // Takes the control's centre in window coordinates, which is where the press and release
        // are sent.
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), _window)!.Value;
        _window.MouseDown(centre, MouseButton.Left);
        _window.MouseUp(centre, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>Drags on the chart from one (frequency, gain) to another, pausing for the chart's pointer-move throttle.</summary>
    private void Drag(CartesianChart chart, double fromHz, double fromDb, double toHz, double toDb)
    {
        Point At(double hz, double db)
        {
            // The chart's x axis is log10 of frequency, so 1000 Hz maps to x = 3.
            var p = chart.ScaleDataToPixels(new LvcPointD(Math.Log10(hz), db));
            return chart.TranslatePoint(new Point(p.X, p.Y), _window)!.Value;
        }
        // The chart draws a band's change on its next update: the drag starts once a handle is drawn there.
        var start = chart.ScaleDataToPixels(new LvcPointD(Math.Log10(fromHz), fromDb));
        var handles = chart.Series.OfType<ScatterSeries<EQHandle, CircleGeometry>>().Single().Values!;
        // Waits until a handle's drawn centre is within one pixel of the drag's start point.
        WaitFor(() => handles.Any(h => h.Visual is { } v
            && Math.Abs(v.X + v.Width / 2 - start.X) < 1 && Math.Abs(v.Y + v.Height / 2 - start.Y) < 1));
        Point from = At(fromHz, fromDb), to = At(toHz, toDb);
        _window.MouseDown(from, MouseButton.Left);
        // Moves through the midpoint to the target, pausing 50 ms before each move so the throttle
        // lets both moves through.
        foreach (var point in new[] { (from + to) / 2, to })
        {
            Thread.Sleep(50);
            _window.MouseMove(point, RawInputModifiers.LeftMouseButton);
        }
        _window.MouseUp(to, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    private MenuViewModel ShowPanel(Action<MenuViewModel> show)
    {
        var menu = (MenuViewModel)((MenuView)_vm.MainView).DataContext!;
        // Kept so the wait below can tell when the old panel has left.
        var leaving = menu.CurrentView;
        show(menu);
        // The panels slide in and out on the render timer.
        WaitFor(() =>
        {
            // Each forced tick advances the slide; the wait ends once the new panel is attached
            // and the old one detached.
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
            return menu.CurrentView.IsAttachedToVisualTree() && !leaving.IsAttachedToVisualTree();
        });
        return menu;
    }

    [AvaloniaFact]
    public void Configuration_opens_the_EQ_dialog_where_a_band_is_edited_dragged_drawn_and_written_to_the_unit()
    {
        ShowPanel(menu => menu.ShowInput());
        var channel = Find<InputChannel>(_window);
        Find<Expander>(channel).IsExpanded = true;
        var inputEQ = Find<InputEQ>(channel);
        var eq = (InputEQViewModel)inputEQ.DataContext!;

        // Picks the EQ's own enable switch: the ToggleSwitch whose grandparent is a Border in grid
        // column 1.
        Click(Find<ToggleSwitch>(inputEQ, t => t.Parent!.Parent is Border b && Grid.GetColumn(b) == 1));
        Assert.True(eq.IsEnabled);
        Click(Find<Button>(inputEQ, b => b.Content as string == "Configuration"));
        var dialogView = Find<EQDialog>(_window);
        var dialog = (EQDialogViewModel)dialogView.DataContext!;

        // Enables the visible band tab's switch, which is band 0's.
        Click(Find<ToggleSwitch>(Find<GARTALIN.UI.Controls.EQ.EQBand>(dialogView)));
        var band = dialog.Bands[0];
        band.Type = EQType.LowShelf;
        band.Frequency = 300;
        band.Gain = 4;
        band.Q = 2;
        // A +4 dB low shelf at 300 Hz lifts 20 Hz by about 4 dB.
        Assert.Equal(4, CurveAt(eq, 20), 0.5);

        // Drags band 0's handle from 300 Hz at +4 dB to 3 kHz at -6 dB.
        Drag(Find<CartesianChart>(dialogView), 300, 4, 3000, -6);
        // Pixel rounding is allowed 150 Hz and 1 dB of slack.
        Assert.Equal(3000, band.Frequency, 150.0);
        Assert.Equal(-6, band.Gain, 1.0);
        Assert.Equal(band.Gain, CurveAt(eq, 20), 0.5);
        // The dialog's total curve starts at its lowest frequency, where the shelf gain shows in
        // full.
        Assert.Equal(band.Gain, dialog.GraphViewModel.Series.OfType<LineSeries<EQPoint>>().First().Values!.First().Y!.Value, 0.5);

        // A band first enabled on its tab after another band's is a Peak, as Core makes it, not that band's type.
        dialog.SelectedBandIndex = 3;
        Click(Find<ToggleSwitch>(Find<GARTALIN.UI.Controls.EQ.EQBand>(dialogView)));
        Assert.Equal((true, EQType.Peak), (dialog.Bands[3].IsEnabled, dialog.Bands[3].Type));

        Click(Find<Button>(dialogView, b => b.Content as string == "Close"));
        Assert.Null(WindowManager.DialogManager.ActiveDialog);

        // The dragged values are approximate, so the exact ones are kept to compare after the
        // reconnect.
        var held = (band.Frequency, band.Gain);
        Reconnect();
        dialog = OpenEQDialog(new InputChannelViewModel(0).InputEQVM);
        AssertBand(dialog.Bands[0], true, EQType.LowShelf, held.Frequency, held.Gain, 2);
    }

    [AvaloniaFact]
    public void Leaving_the_output_panel_keeps_the_crossover_frequencies_on_the_unit()
    {
        ShowPanel(menu => menu.ShowOutput());
        var channel = Find<OutputChannel>(_window);
        Find<Expander>(channel).IsExpanded = true;
        var crossover = ((OutputChannelViewModel)channel.DataContext!).OutputEQVM.CrossoverVM!;
        crossover.IsHPFEnabled = true;
        crossover.HighPassFrequency = 160;

        // Navigating away and then reconnecting must still read 160 Hz back from the unit.
        ShowPanel(menu => menu.ShowHome());
        Reconnect();
        Assert.Equal(160, new OutputChannelViewModel(0).OutputEQVM.CrossoverVM!.HighPassFrequency);
    }
}
