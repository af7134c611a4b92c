/*
 * Drives a level meter for one input or output channel. It keeps the raw dream level and converts
 * it into the configured display unit each time Level is read. The constructor picks the unit from
 * the config and, for outputs, subscribes to the dip switches, whose amp and limiter bits change
 * the output conversion. UpdateUnitType then sets the meter range and ticks and runs again on
 * every config change.
 */
using System.Linq;
using GARTALIN.Controls;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.Theme;
using GARTALIN.UI.Helpers;
using GARTALIN.Updater;
using ReactiveUI;
using SkiaSharp;

namespace GARTALIN.UI.ViewModels.Panels;

public class LevelMonitorViewModel : ViewModelBase
{
    /// <summary>
    /// Zero-based index into the dip switch arrays, shown one-based by ToString.
    /// </summary>
    private int _location = 0;
    public int Location
    {
        get { return _location; }
        set { this.RaiseAndSetIfChanged(ref _location, value); }
    }

    private double _level;
    public double Level
    {
        // The getter returns the converted value but the setter stores the raw dream value, so
        // RaiseAndSetIfChanged compares raw levels.
        get => GetConvertedLevel();
        set { this.RaiseAndSetIfChanged(ref _level, value); }
    }

    private double _maxLevel;
    public double MaxLevel
    {
        get => _maxLevel;
        set { this.RaiseAndSetIfChanged(ref _maxLevel, value); }
    }

    private double _minLevel;
    public double MinLevel
    {
        get => _minLevel;
        set { this.RaiseAndSetIfChanged(ref _minLevel, value); }
    }

    /// <summary>
    /// Tick positions, given in the current display unit.
    /// </summary>
    private double[] _levelMeterTicks;
    public double[] LevelMeterTicks
    {
        get => _levelMeterTicks;
        set { this.RaiseAndSetIfChanged(ref _levelMeterTicks, value); }
    }

    private DisplayUnitOption _unitType;
    public string UnitType => _unitType.UnitDisplay;

    private bool _isInput = false;
    private bool _ampConfig = false;
    private bool _limiterConfig = false;

    public LevelMonitorViewModel(int location, double initialLevel, bool isInput)
    {
        _level = initialLevel;
        _location = location;
        _isInput = isInput;

        if (_isInput)
        {
            _unitType = Constants.InputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == ConfigManager.Config.InputDisplayUnit)
                    ?? Constants.InputDisplayUnits[0];
        }
        else
        {
            _unitType = Constants.OutputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == ConfigManager.Config.OutputDisplayUnit)
                    ?? Constants.OutputDisplayUnits[0];
        }

        // Starting ticks; UpdateUnitType replaces them before the constructor returns.
        _levelMeterTicks = [-60, -48, -30, -18, -12, -6, 0, 6, 12];

        if (!isInput)
        {
            var dipSwitches = DeviceManager.Instance.CurrentDevice?.GetFeature<IDipSwitches>();
            if (dipSwitches != null)
            {
                dipSwitches.OnFeatureChanged += DipSwitchUpdated;
                // Read after subscribing so that DipSwitchUpdated can fill in the amp and limiter
                // bits.
                dipSwitches.ReadFeatureInfo();
            }
        }

        UpdateUnitType();
        ConfigManager.OnConfigChanged += UpdateUnitType;
    }

    private void DipSwitchUpdated(object? sender, FeatureEventArgs e)
    {
        if (sender is IDipSwitches dipSwitches)
        {
            // Both arrays are indexed by _location, so the location must be a valid output
            // position.
            _ampConfig = dipSwitches.AmpConfig[_location];
            _limiterConfig = dipSwitches.LimiterConfig[_location];
            UpdateUnitType();
            this.RaisePropertyChanged(nameof(Level));
        }
    }

    /// <summary>
    /// Input conversion ignores the amp and limiter bits; only the output conversion uses them.
    /// </summary>
    public double GetConvertedLevel()
    {
        if (_isInput)
        {
            return DisplayUnitOption.ConvertInputDreamToUnit(_level, _unitType.DisplayUnit);
        }

        return DisplayUnitOption.ConvertOutputDreamToUnit(_level, _unitType.DisplayUnit, _ampConfig, _limiterConfig);
    }

    public override string ToString()
    {
        // One-based label: location 0 shows as "1".
        return $"{_location+1}";
    }

    /// <summary>
    /// Re-resolves the unit from the config, falling back to the first listed option, then resets
    /// range and ticks and raises Level so the meter redraws in the new unit.
    /// </summary>
    public void UpdateUnitType()
    {
        if (_isInput)
        {
            _unitType = Constants.InputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == ConfigManager.Config.InputDisplayUnit)
                    ?? Constants.InputDisplayUnits[0];

            UpdateLevelMeterInput();
        }
        else
        {
            _unitType = Constants.OutputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == ConfigManager.Config.OutputDisplayUnit)
                    ?? Constants.OutputDisplayUnits[0];

            UpdateLevelMeterOutput();
        }
        this.RaisePropertyChanged(nameof(UnitType));
        this.RaisePropertyChanged(nameof(Level));
    }

    private void UpdateLevelMeterInput()
    {
        // A unit with no case here keeps the previous range and ticks.
        switch (_unitType.DisplayUnit)
        {
            case Constants.LevelDisplayUnit.Decibels:
                MaxLevel = 12;
                MinLevel = -64;
                LevelMeterTicks = [-60, -48, -30, -18, -12, -6, 0, 6, 12];
                break;
            case Constants.LevelDisplayUnit.Volts:
                MaxLevel = 22;
                MinLevel = -64;
                LevelMeterTicks = [-60, -48, -30, -18, -12, -6, 0, 6, 12, 22];
                break;
            case Constants.LevelDisplayUnit.VoltsPerRpfn:
                MaxLevel = 20;
                MinLevel = -64;
                LevelMeterTicks = [-60, -50, -40, -30, -20, -10, -5, 0, 5, 10, 20];
                break;
            case Constants.LevelDisplayUnit.VoltsRms:
                MaxLevel = 15;
                MinLevel = 0;
                LevelMeterTicks = [0, 2, 4, 6, 8, 10, 12, 14];
                break;
            case Constants.LevelDisplayUnit.MilliwattsInto:
                MaxLevel = 300;
                MinLevel = 0;
                LevelMeterTicks = [5, 10, 20, 30, 50, 100, 200, 300];
                break;
            default:
                break;
        }
    }

    private void UpdateLevelMeterOutput()
    {
        // Output ranges are fixed and, unlike the compressor threshold, do not widen when the amp
        // bit is set.
        switch (_unitType.DisplayUnit)
        {
            case Constants.LevelDisplayUnit.Decibels:
                MaxLevel = 0;
                MinLevel = -64;
                LevelMeterTicks = [-60, -48, -30, -18, -12, -6, 0];
                break;
            case Constants.LevelDisplayUnit.Volts:
                MaxLevel = 36;
                MinLevel = -10;
                LevelMeterTicks = [-10, -5, 0, 5, 10, 15, 20, 25, 30, 35];
                break;
            case Constants.LevelDisplayUnit.VoltsPerRpfn:
                MaxLevel = 30;
                MinLevel = -10;
                LevelMeterTicks = [-10, -5, 0, 5, 10, 20, 30];
                break;
            case Constants.LevelDisplayUnit.VoltsRms:
                MaxLevel = 50;
                MinLevel = 0;
                LevelMeterTicks = [0, 5, 10, 20, 30, 40, 50];
                break;
            case Constants.LevelDisplayUnit.MilliwattsInto:
                MaxLevel = 200;
                MinLevel = 0;
                LevelMeterTicks = [25, 50, 75, 100, 125, 150, 175, 200];
                break;
            default:
                break;
        }
    }
}
