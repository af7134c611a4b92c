/*
 * Sets up a LiveCharts graph for an EQ: a logarithmic frequency axis from 18 Hz to 22 kHz and a
 * linear gain axis from -20 to 20 dB, both without easing. Curves go into the Series collection,
 * and AddHandles adds the handles' own series and keeps the object so pointer events can be
 * forwarded to it. The _pointerDown flag gates forwarding, so handles see a move or release only
 * after a press.
 */
using GARTALIN.Helpers;
using LiveChartsCore;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Painting;
using GARTALIN.Controls.Helpers;
using System.Collections.ObjectModel;
using static GARTALIN.UI.ViewModels.Controls.EQ.EQGraphConstants;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public class EQGraphViewModel : ViewModelBase
{
    public ObservableCollection<ISeries> Series { get; set; }
    public Axis[] XAxes { get; set; }
    public Axis[] YAxes { get; set; }
    public DrawMarginFrameRounded Frame { get; set; }

    /// <summary>
    /// Stays null until AddHandles is called. Before that, pointer events still flip _pointerDown
    /// but reach nothing, because of the null-conditional calls.
    /// </summary>
    private EQHandles? _handles;
    private bool _pointerDown = false;

    public EQGraphViewModel()
    {
        Series = new ObservableCollection<ISeries>();
        XAxes = SetupXAxes();
        YAxes = SetupYAxes();
        Frame = new DrawMarginFrameRounded();
    }

    public void AddSeries(ISeries series)
    {
        // A null series is skipped, so the collection never holds null entries.
        if (series == null) return;
        Series.Add(series);
    }

    public void AddHandles(EQHandles handles)
    {
        _handles = handles;
        // A second call adds another handles series and replaces the stored reference. The earlier
        // series stays on the chart but no longer receives pointer events.
        Series.Add(_handles.Handles);
    }

    /// <summary>
    /// Chart values on this axis are log10 of the frequency. The labeler turns them back, so 3
    /// becomes 10^3 = 1000 before formatting and the "Hz" suffix. Separators are given as logs so
    /// they land at the plain frequencies 20, 50, 100 and so on. MinStep 0.301 is a factor of about
    /// 2 in frequency, since 10^0.301 ≈ 2.
    /// </summary>
    private Axis[] SetupXAxes() => [
        new LiveChartsCore.SkiaSharpView.LogaritmicAxis(LogBase)
        {
            // The axis works in log10 units, so these limits are about 1.255 and 4.342, the same
            // span as the outer DefaultFrequencies points.
            MinLimit = Math.Log(18, LogBase),
            MaxLimit = Math.Log(22000, LogBase),
            NamePaint = new SolidColorPaint(ControlColours.SKText),
            TextSize = 14,
            Padding = new LiveChartsCore.Drawing.Padding(5, 10, 5, 5),
            LabelsPaint = new SolidColorPaint(ControlColours.SKText),
            Labeler = (point) => Math.Round(Math.Pow(10, point))
                                  .FormatDoubleToString(decimals: 0, bigToSmall: true) + "Hz",
            CustomSeparators = [
                Math.Log(20, LogBase),
                Math.Log(50, LogBase),
                Math.Log(100, LogBase),
                Math.Log(200, LogBase),
                Math.Log(500, LogBase),
                Math.Log(1000, LogBase),
                Math.Log(2000, LogBase),
                Math.Log(5000, LogBase),
                Math.Log(10000, LogBase),
                Math.Log(20000, LogBase),
            ],
            MinStep = 0.301,
            SeparatorsPaint = new SolidColorPaint
            {
                Color = ControlColours.SKGraphLines,
                StrokeThickness = 1
            },
            SubseparatorsPaint = new SolidColorPaint
            {
                Color = ControlColours.SKGraphLinesDark,
                StrokeThickness = 0.5f
            },
            SubseparatorsCount = 3,

            EasingFunction = null,
            AnimationsSpeed = AnimationTS,
        }
        ];

    /// <summary>
    /// Gain values are plotted as they are, so a point at 6 is labelled "6.0dB". Separators fall
    /// every 6 dB inside the ±20 range, and ZeroPaint draws the 0 dB line thicker.
    /// </summary>
    private Axis[] SetupYAxes() => [
        new()
        {
            NamePaint = new SolidColorPaint(ControlColours.SKText),
            MinLimit = -20,
            MaxLimit = 20,
            Labeler = (point) => point.ToString("0.0") + "dB",
            TextSize = 14,
            Padding = new LiveChartsCore.Drawing.Padding(5, 5, 10, 5),
            LabelsPaint = new SolidColorPaint(ControlColours.SKText),
            MinStep = 6,
            CustomSeparators = [-18, -12, -6, 0, 6, 12, 18],
            SeparatorsPaint = new SolidColorPaint
            {
                Color = ControlColours.SKGraphLines,
                StrokeThickness = 1
            },
            SubseparatorsPaint = new SolidColorPaint
            {
                Color = ControlColours.SKGraphLinesDark,
                StrokeThickness = 0.5f
            },
            SubseparatorsCount = 0,
            ZeroPaint = new SolidColorPaint
            {
                Color = ControlColours.SKGraphLines,
                StrokeThickness = 2
            },

            EasingFunction = null,
            AnimationsSpeed = AnimationTS,
        }
        ];

    /// <summary>
    /// The flag drops repeated presses while a drag is in progress, so handles get exactly one
    /// PointerDown for each PointerReleased.
    /// </summary>
    public void PointerDown(PointerCommandArgs args)
    {
        if (_pointerDown) return;
        _pointerDown = true;
        _handles?.PointerDown(args);
    }

    public void PointerReleased(PointerCommandArgs args)
    {
        // A release with no matching press is dropped, which keeps handle presses and releases
        // paired.
        if (!_pointerDown) return;
        _pointerDown = false;
        _handles?.PointerReleased(args);
    }

    /// <summary>
    /// Moves without a press are ignored, so handles only track the pointer during a drag.
    /// </summary>
    public void PointerMove(PointerCommandArgs args)
    {
        if (!_pointerDown) return;
        _handles?.PointerMove(args);
    }
}
