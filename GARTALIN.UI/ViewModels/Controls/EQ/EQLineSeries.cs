/*
 * Draws an equaliser response curve as a LiveCharts line series over a fixed set of default
 * frequencies, with one EQPoint per frequency. The constructor creates the points at zero gain and
 * binds them as the series values. UpdateEQLine then writes new gains into those same point
 * objects instead of replacing them. SetLineSeriesVisible changes how the curve shows when
 * selected or deselected, depending on a global config flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARTALIN.Updater;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public class EQLineSeries
{
    public LineSeries<EQPoint> LineSeries;
    public List<double> Magnitudes;
    private static readonly byte _opacityOn = 140;
    private static readonly byte _opacityOff = 40;
    private SKColor _lineColor;
    private bool _fill;
    
    public ObservableCollection<EQPoint> Points { get; set; }
    
    public EQLineSeries(SKColor lineColour, bool fill = true)
    {
        Points = new ObservableCollection<EQPoint>();
        foreach (EQPoint p in CreateEmptyEQPoints())
        {
            Points.Add(p);
        }
        LineSeries = CreateLineSeries(lineColour, fill);
        // Starts as one zero per default frequency, matching Points.
        Magnitudes = new double[Points.Count].ToList();
    }
    
    /// <summary>
    /// Colour and fill flag are stored because SetLineSeriesVisible rebuilds the paints from them
    /// later.
    /// </summary>
    private LineSeries<EQPoint> CreateLineSeries(SKColor color, bool fill = false)
    {
        _lineColor = color;
        _fill = fill;
        
        // Filled curves sit at ZIndex 0, below unfilled ones at 10, and their fill uses alpha 100
        // of 255 so the area stays translucent. Geometry size and paints are cleared so no point
        // markers are drawn.
        return new LineSeries<EQPoint>
        {
            Values = Points,
            Stroke = new SolidColorPaint { Color = color, StrokeThickness = 2 },
            Fill = fill ? new SolidColorPaint { Color = color.WithAlpha(100) } : null,
            GeometryFill = null,
            GeometryStroke = null,
            GeometrySize = 0,
            ZIndex = fill ? 0 : 10,
            EasingFunction = null,
            AnimationsSpeed = null,
            IsHoverable = false,
        };
    }
    
    private List<EQPoint> CreateEmptyEQPoints()
    {
        return EQGraphConstants.DefaultFrequencies.Select(freq => new EQPoint(freq, 0, EQGraphConstants.LogBase)).ToList();
    }
    
    public void UpdateEQLine(List<double> magnitudes)
    {
        // A list of any other length is ignored, leaving the curve unchanged.
        if (magnitudes.Count != Points.Count) return;
        
        for (int i = 0; i < magnitudes.Count; ++i)
        {
            // Only Y is written, so each point keeps the frequency it was created with.
            Points[i].Y = magnitudes[i];
        }
    }
    
    public void SetLineSeriesVisible(bool isVisible)
    {
        // With all bands shown, curves stay visible and deselected ones are dimmed and pushed
        // behind; otherwise deselected curves are hidden.
        if (ConfigManager.Config.EQ_ShowAllBands)
        {
            LineSeries.IsVisible = true;
            // Unfilled curves keep their look in this mode.
            if (!_fill) return;
            // Alpha 140 when selected and 40 otherwise, out of 255.
            LineSeries.Fill = new SolidColorPaint { Color = _lineColor.WithAlpha(isVisible ? _opacityOn : _opacityOff) };
            LineSeries.Stroke = new SolidColorPaint { Color = _lineColor.WithAlpha(isVisible ? _opacityOn : _opacityOff), StrokeThickness = 2 };
            // Moving a deselected curve to -1 keeps it behind selected curves at 0.
            LineSeries.ZIndex = isVisible ? 0 : -1;
        }
        else
        {
            LineSeries.IsVisible = isVisible;
        }
        
    }
}
