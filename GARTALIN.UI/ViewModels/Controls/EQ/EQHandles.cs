/*
 * Shows one draggable scatter-chart handle per band of an equaliser and keeps the handles and the
 * bands in step in both directions. The constructor builds a handle for each band index, wraps
 * them in a styled scatter series, subscribes to the equaliser's change event and copies the
 * current band settings into the handles. Pressing a handle selects it and raises
 * OnHandleIndexChanged. While the pointer stays down, PointerMove turns the pointer position into
 * a frequency and gain. It writes them back to that band and applies the change with this object
 * as the sender.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using GARTALIN.Controls.Helpers;
using GARTALIN.Core.Features;
using GARTALIN.Core.Features.EQ;
using LiveChartsCore;
using LiveChartsCore.ConditionalDraw;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public class EQHandles
{
    public ScatterSeries<EQHandle, CircleGeometry> Handles;
    /// <summary>
    /// Full opacity marks the selected handle; every other handle is drawn at 0.4.
    /// </summary>
    private static readonly float _opacitySelected = 1.0f;
    private static readonly float _opacityDeselected = 0.4f;
    private int _numberOfBands;
    private EQHandle? _currentHandle;
    /// <summary>
    /// Set only when a chart point is pressed and cleared by PointerReleased, so PointerMove drags
    /// a handle only after a press on one.
    /// </summary>
    private bool _pointerDown;

    private IBiquadEqualiser _eq { get; }
    public ObservableCollection<EQHandle> Points { get; set; }
    public event Action<int>? OnHandleIndexChanged;
    
    public EQHandles(IBiquadEqualiser eq)
    {
        _eq = eq;
        _numberOfBands = eq.NumberOfBands;

        Points = new ObservableCollection<EQHandle>();
        foreach (EQHandle p in CreateEmptyEQHandles())
        {
            Points.Add(p);
        }
        Handles = GetEQHandleSeries();
        
        _eq.OnFeatureChanged += EQUpdated;
        UpdateEqHandles();
    }
    
    private void EQUpdated(object? sender, FeatureEventArgs e)
    {
        // Changes this object triggered itself through UpdateEQ(this) are skipped, so a drag does
        // not re-read the band it just wrote.
        if(e.Sender == this) return;
        UpdateEqHandles();
    }

    public void ChangedSelectedHandle(int index)
    {
        if(index >= _numberOfBands) return;
        // The previous handle is dimmed only when it is a different band, so reselecting the
        // current band leaves it at full opacity.
        if (_currentHandle != null && _currentHandle.BandNum != index) _currentHandle.Opacity = _opacityDeselected;
        _currentHandle = Points[index];
        _currentHandle.Opacity = _opacitySelected;
    }

    private List<EQHandle> CreateEmptyEQHandles()
    {
        // The position in the list matches the band number, which lets Points[i] be looked up
        // directly from a band index.
        return Enumerable.Range(0, _numberOfBands).Select(i => new EQHandle(EQGraphConstants.LogBase, i)).ToList();
    }

    private ScatterSeries<EQHandle, CircleGeometry> GetEQHandleSeries()
    {
        var font = EQGraphConstants.GetDefaultFont();

        var s = new ScatterSeries<EQHandle, CircleGeometry>
        {
            Values = Points,
            ZIndex = 20,
            DataLabelsPosition = DataLabelsPosition.Left,
            DataLabelsFormatter = point => point.Model.IsEnabled ? (point.Index + 1).ToString() : "",
            DataLabelsPaint = new SolidColorPaint { Color = ControlColours.SKText, SKTypeface = font },
            DataLabelsSize = 16,
            GeometrySize = 30,
            Fill = new SolidColorPaint { Color = ControlColours.SKText, StrokeThickness = 2 },
            EasingFunction = null,
            AnimationsSpeed = TimeSpan.FromMilliseconds(0),
            IsHoverable = true
        };
        
        s.ChartPointPointerDown += HandlePointerDown;
        s.ChartPointPointerHover += HandleHover;
        s.ChartPointPointerHoverLost += HandleHoverLost;

        // On each measure the chart visual and label are cached on the model and restyled, so
        // fill, opacity and outline follow the model's current state.
        ConditionalDrawExtensions.OnPointMeasured(s, point =>
        {
            if (point.Visual is null) return;
            if (point.Context.DataSource is not EQHandle p) return;

            p.Visual ??= point.Visual;
            p.Label ??= point.Label;

            // Band colours cycle through the palette: with eight colours, band 9 would use colour
            // 1.
            int index = p.BandNum % ControlColours.SKEQColours.Length;
            point.Visual.Fill = new SolidColorPaint { Color = ControlColours.SKEQColours[index], StrokeThickness = 0 };
            point.Visual.Opacity = p.Opacity;
            point.Visual.Stroke = new SolidColorPaint { Color = ControlColours.SKText, StrokeThickness = 2 };
        });
        return s;
    }

    private void HandleHover(IChartView chart, ChartPoint<EQHandle, CircleGeometry, LabelGeometry>? point)
    {
        if (point?.Visual is null) return;
        if (point.Context.DataSource is not EQHandle p) return;
        
        // Hovering enlarges the handle by 20%, and HandleHoverLost restores it; both reapply the
        // model's opacity.
        point.Visual.ScaleTransform = new LvcPoint(1.2, 1.2);
        point.Visual.Opacity = p.Opacity;
    }
    
    private void HandleHoverLost(IChartView chart, ChartPoint<EQHandle, CircleGeometry, LabelGeometry>? point)
    {
        if (point?.Visual is null) return;
        if (point.Context.DataSource is not EQHandle p) return;
        
        point.Visual.ScaleTransform = new LvcPoint(1, 1);
        point.Visual.Opacity = p.Opacity;
    }
    
    private void HandlePointerDown(IChartView chart, ChartPoint<EQHandle, CircleGeometry, LabelGeometry>? point)
    {
        if (point is null) return;
        if (point.Context.DataSource is not EQHandle p) return;
        
        if (_currentHandle != null) _currentHandle.Opacity = _opacityDeselected;
        _currentHandle = p;
        _currentHandle.Opacity = _opacitySelected;
        
        _pointerDown = true;
        // Listeners receive the zero-based band number of the handle just pressed.
        OnHandleIndexChanged?.Invoke(_currentHandle.BandNum);
    }
    
    public void PointerDown(PointerCommandArgs args)
    {
    
    }
    
    public void PointerReleased(PointerCommandArgs args)
    {
        if (!_pointerDown) return;
        _pointerDown = false;
    }
    
    public void PointerMove(PointerCommandArgs args)
    {
        if (!_pointerDown) return;
        
        var position = ((ICartesianChartView)args.Chart).ScalePixelsToData(args.PointerPosition);
        
        // The X axis holds the logarithm of frequency, so dragging stays between 20 Hz and 20 kHz.
        // With a LogBase of 10, for example, X is kept between about 1.301 and 4.301.
        position.X = Math.Clamp(position.X, Math.Log(20, EQGraphConstants.LogBase), Math.Log(20000, EQGraphConstants.LogBase));
        // Gain is limited to ±12 on the Y axis.
        position.Y = Math.Clamp(position.Y, -12, 12);

        _currentHandle?.UpdateCoords(position.X, position.Y);

        if (_currentHandle == null) return;

        _eq.Bands[_currentHandle.BandNum].Frequency = _currentHandle.Frequency;
        _eq.Bands[_currentHandle.BandNum].Gain = _currentHandle.Gain;
        // Passing this as the sender lets EQUpdated recognise the resulting change event and
        // ignore it.
        _eq.Bands[_currentHandle.BandNum].UpdateEQ(this);
    }
    
    private void UpdateEqHandles()
    {
        for (int i = 0; i < _numberOfBands; i++)
        {
            EQBand band = _eq.Bands[i];
            if (band.Enabled)
            {
                // Enabled bands sit at the log of their frequency, e.g. 1000 Hz becomes X = 3 with
                // base 10. Disabled bands have their handle cleared instead.
                Points[i].UpdateCoords(Math.Log(band.Frequency, EQGraphConstants.LogBase), band.Gain);
            }
            else
            {
                Points[i].Clear();
            }
        }
    }
}
