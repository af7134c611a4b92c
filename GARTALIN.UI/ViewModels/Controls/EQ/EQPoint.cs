/*
 * A chart point with nullable X and Y that rebuilds its chart Coordinate and raises
 * PropertyChanged whenever either value is set.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using LiveChartsCore.Kernel;

namespace GARTALIN.UI.ViewModels.Controls.EQ;

public class EQPoint : IChartEntity, System.ComponentModel.INotifyPropertyChanged
{
    private double? _x;
    private double? _y;
    private int _logBase = 10;

    public EQPoint(double? x, double? y, int logBase)
    {
        _logBase = logBase;
        X = x;
        Y = y;
    }

    public double? X
    {
        get => _x;
        set { _x = value; OnPropertyChanged(); }
    }

    public double? Y
    {
        get => _y;
        set { _y = value; OnPropertyChanged(); }
    }
    
    [JsonIgnore]
    public ChartEntityMetaData? MetaData { get; set; }
    
    [JsonIgnore]
    public Coordinate Coordinate { get; set; } = Coordinate.Empty;
    
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        Coordinate coord = Coordinate.Empty;
        // If either value is null, the point gets Coordinate.Empty.
        if (_x != null && _y != null)
        {
            // X is mapped onto a log scale with the base given at construction, so X = 100 with
            // base 10 plots at 2, while Y is used unchanged.
            coord = new Coordinate(Math.Log((double)_x, _logBase), (double)_y);
        }
        Coordinate = coord;
        
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
}
