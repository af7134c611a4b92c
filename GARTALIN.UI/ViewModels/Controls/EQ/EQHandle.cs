/*
 * Holds one EQ band point for a LiveCharts chart. The chart reads Coordinate, whose x is a log
 * exponent, while Frequency and Gain give the band values in Hz and dB. UpdateCoords sets both and
 * raises the change, and Clear resets them.
 */
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using Serilog;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public class EQHandle : IChartEntity, INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private bool _isEnabled;
    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            _isEnabled = value;
            if (Label != null) Label.Opacity = _isEnabled ? 1 : 0;
        }
    }

    // Frequency
    public int BandNum;
    private double? _x;
    public float Frequency => (float)(_x ?? 20.0f);

    // Gain
    private double? _y;
    /// <summary>
    /// The cast to long drops the fraction, so 3.7 reads as 3; a cleared handle reads 0.
    /// </summary>
    public float Gain => (long)(_y ?? 0.0f);

    private int _logBase;

    [JsonIgnore]
    public ChartEntityMetaData MetaData { get; set; }
    public float Opacity = 0.4f;

    [JsonIgnore]
    public Coordinate Coordinate { get; set; } = Coordinate.Empty;
    public LiveChartsCore.SkiaSharpView.Drawing.Geometries.CircleGeometry Visual;
    public LiveChartsCore.SkiaSharpView.Drawing.Geometries.LabelGeometry Label;

    public EQHandle(int logBase, int bandNum)
    {
        _logBase = logBase;
        BandNum = bandNum;
    }

    public void UpdateCoords(double x, double y)
    {
        // x is stored as an exponent: with log base 10, x = 3 gives 1000 Hz.
        _x = Math.Pow(_logBase, x);
        _y = y;
        IsEnabled = true;
        Coordinate = new (x, y);
        PropertyChanged?.Invoke(this, new(nameof(Coordinate)));
    }

    /// <summary>
    /// Afterwards Frequency falls back to 20, and the label, if set, is hidden.
    /// </summary>
    public void Clear() => (_y, _x, IsEnabled, Coordinate) = (default, default, default, Coordinate.Empty);

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        var coordinate = Coordinate.Empty;
        if (_x != null && _y != null)
        {
            // Rebuilds the chart coordinate from the stored frequency, the inverse of the power
            // taken in UpdateCoords.
            coordinate = new Coordinate(Math.Log(_x.Value, _logBase), _y.Value);
        }
        Coordinate = coordinate;

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
