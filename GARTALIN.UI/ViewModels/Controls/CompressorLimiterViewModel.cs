/*
 * Links one compressor/limiter feature of the device to UI controls and converts its threshold
 * between the dream value the feature stores and the display unit chosen in the config.
 * SetCompressorLimiter must run first: it attaches the feature, subscribes to its changes and, for
 * outputs, to the dip switches, then calls UpdateUnitType to set the slider range. Until then
 * every getter returns a fixed default and every setter does nothing. Setters write into the
 * feature and push it back with SetFeatureInfo, and OnCompUpdated re-raises all bound properties
 * when the feature reports a change.
 */
using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Media;
using GARTALIN.Core;
using GARTALIN.Core.Features;
using GARTALIN.Helpers;
using GARTALIN.Theme;
using GARTALIN.UI.Helpers;
using GARTALIN.Updater;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Controls;

public class CompressorLimiterViewModel : ViewModelBase
{
    /// <summary>
    /// Upper bound of the threshold slider in the current display unit, set only by the
    /// Update*ThresholdMaxMin methods.
    /// </summary>
    private double _maxThreshold;
    public double MinAttack { get; set; } = 0.1;

    private double _minThreshold = -100;

    /// <summary>
    /// Placeholder until SetCompressorLimiter resolves the unit from the config.
    /// </summary>
    private DisplayUnitOption _unitType = Constants.InputDisplayUnits[0];
    private ICompressorLimiter? _comp;

    /// <summary>
    /// Index into the dip switch AmpConfig and LimiterConfig arrays for this output.
    /// </summary>
    private int _position;
    private bool _isOutput;
    /// <summary>
    /// Copies of this output's dip switch bits; both the slider range and the threshold conversion
    /// depend on them.
    /// </summary>
    private bool _ampConfig = false;
    private bool _limiterConfig = false;
    /// <summary>
    /// True only while UpdateUnitType runs, so the Threshold setter can ignore values the view
    /// pushes back.
    /// </summary>
    private bool _changingUnit;

    public bool IsEnabled
    {
        get => _comp?.Enabled ?? false;
        set => UpdateCompValue(value, (comp, v) => comp.Enabled = v);
    }

    public double Threshold
    {
        get
        {
            // Convert dream value to display units
            return GetConvertedThreshold();
        }
        set
        {
            // Handle user input and convert from display units to dream value. While the unit
            // changes, the slider's value coerced into the new range is not user input.
            if (!_changingUnit)
            {
                UpdateThresholdValue(value);
            }
        }
    }

    public double Ratio
    {
        get => _comp?.Ratio ?? 1;
        set => UpdateCompValue(value, (comp, v) => comp.Ratio = v);
    }

    public double Attack
    {
        get => _comp?.Attack ?? 10;
        set
        {
            // Skips the device write when the bound value already matches the feature, going by
            // MathHelper.AreClose.
            if (!MathHelper.AreClose(value, _comp?.Attack ?? 0))
            {
                UpdateCompValue(value, (comp, v) => comp.Attack = v);
            }
        } 
    }

    public double Release
    {
        // The feature holds Release 1000 times the shown value: a stored 50 is shown as 0.05.
        // Shows 0.0015 when no feature is attached.
        get => (_comp?.Release / 1000) ?? 0.0015;
        set
        {
            if (!MathHelper.AreClose(value, (_comp?.Release ?? 0) / 1000))
            {
                // Scales back to the feature's units, so 0.05 is stored as 50.
                UpdateCompValue(value, (comp, v) => comp.Release = v * 1000);
            }
        }
    }

    public string UnitType => _unitType.UnitDisplay;

    public double MaxThreshold
    {
        get => _maxThreshold;
        set { this.RaiseAndSetIfChanged(ref _maxThreshold, value); }
    }

    public double MinThreshold
    {
        get => _minThreshold;
        set { this.RaiseAndSetIfChanged(ref _minThreshold, value); }
    }

    /// <summary>
    /// Plain property with no change notification; it is set in SetCompressorLimiter before the
    /// view needs it.
    /// </summary>
    public bool ShowRatio { get; set; }

    public void SetCompressorLimiter(ICompressorLimiter comp, bool isOutput = false, int position = 0)
    {
        if (comp == null)
        {
            return;
        }

        ShowRatio = !isOutput;
		
		_isOutput = isOutput;
        _position = position;

        _comp = comp;
        // The handler is attached before ReadFeatureInfo so a change event raised by the read is
        // not missed.
        _comp.OnFeatureChanged += OnCompUpdated;
        _comp.ReadFeatureInfo();

        _unitType = GetUnitType();

        if (_isOutput)
        {
            // Only outputs read the dip switches, because the amp and limiter bits change the
            // output conversion and range.
            var dipSwitches = DeviceManager.Instance.CurrentDevice?.GetFeature<IDipSwitches>();
            if (dipSwitches != null)
            {
                dipSwitches.OnFeatureChanged += DipSwitchUpdated;
            }

            dipSwitches?.ReadFeatureInfo();
        }

        UpdateUnitType();
        // A config change re-runs UpdateUnitType, picking up a new display unit.
        ConfigManager.OnConfigChanged += UpdateUnitType;
    }

    private void DipSwitchUpdated(object? sender, FeatureEventArgs e)
    {
        if (sender is IDipSwitches dipSwitches)
        {
            _ampConfig = dipSwitches.AmpConfig[_position];
            _limiterConfig = dipSwitches.LimiterConfig[_position];
            UpdateUnitType();
        }
    }

    private DisplayUnitOption GetUnitType()
    {
        if (!_isOutput)
        {
            // Falls back to the first listed unit when the configured one is not in the list.
            return Constants.InputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == ConfigManager.Config.InputDisplayUnit)
                    ?? Constants.InputDisplayUnits[0];
        }

        return Constants.OutputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == ConfigManager.Config.OutputDisplayUnit)
                    ?? Constants.OutputDisplayUnits[0];
    }

    public void UpdateUnitType()
    {
        // The range change coerces the slider value, and the flag keeps that value from being
        // written to the device as a new threshold.
        _changingUnit = true;
        _unitType = GetUnitType();

        if (!_isOutput)
        {
            UpdateInputThresholdMaxMin();
        }
        else
        {
            UpdateOutputThresholdMaxMin();
        }

        this.RaisePropertyChanged(nameof(UnitType));
        // Raised after the new range is set so the view re-reads the threshold converted into the
        // new unit.
        this.RaisePropertyChanged(nameof(Threshold));
        _changingUnit = false;
    }

    private void UpdateInputThresholdMaxMin()
    {
        // A unit with no case here, such as MilliwattsInto, keeps the previous range.
        switch (_unitType.DisplayUnit)
        {
            case Constants.LevelDisplayUnit.Decibels:
                MaxThreshold = 0;
                MinThreshold = -100;
                break;
            case Constants.LevelDisplayUnit.Volts:
                MaxThreshold = 22;
                MinThreshold = -64;
                break;
            case Constants.LevelDisplayUnit.VoltsPerRpfn:
                MaxThreshold = 20;
                MinThreshold = -64;
                break;
            case Constants.LevelDisplayUnit.VoltsRms:
                MaxThreshold = 15;
                MinThreshold = 0;
                break;
            default:
                break;
        }
    }

    private void UpdateOutputThresholdMaxMin()
    {
        // With the amp bit set, the Volts ranges grow by 6: for example, 36 becomes 42.
        double plus6 = _ampConfig ? 6 : 0;

        switch (_unitType.DisplayUnit)
        {
            case Constants.LevelDisplayUnit.Decibels:
                MaxThreshold = -14;
                MinThreshold = -100;
                break;
            case Constants.LevelDisplayUnit.Volts:
                MaxThreshold = 36 + plus6;
                MinThreshold = -10;
                break;
            case Constants.LevelDisplayUnit.VoltsPerRpfn:
                MaxThreshold = 30 + plus6;
                MinThreshold = -10;
                break;
            case Constants.LevelDisplayUnit.VoltsRms:
                MaxThreshold = 50;
                if (_ampConfig)
                {
                    // VoltsRms goes from 50 to 100 when the amp bit is set.
                    MaxThreshold *= 2;
                }
                MinThreshold = 0;
                break;
            case Constants.LevelDisplayUnit.MilliwattsInto:
                MaxThreshold = 280;
                MinThreshold = 0;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Applies the given setter to the feature, then sends the whole feature state with
    /// SetFeatureInfo; it does nothing while no feature is attached.
    /// </summary>
    private void UpdateCompValue<T>(T newValue, Action<ICompressorLimiter, T> updateAction)
    {
        if (_comp == null)
        {
            return;
        }
        updateAction?.Invoke(_comp, newValue);
        _comp.SetFeatureInfo(this);
    }

    private double GetConvertedThreshold()
    {
        // Uses 0 when no feature is attached, then converts it like a real value.
        double dreamValue = _comp?.Threshold ?? 0;

        // Convert dream value to current unit type
        if (_isOutput)
        {
            dreamValue = DisplayUnitOption.ConvertOutputDreamToUnit(dreamValue, _unitType.DisplayUnit, _ampConfig, _limiterConfig);
        }
        else
        {
            dreamValue = DisplayUnitOption.ConvertInputDreamToUnit(dreamValue, _unitType.DisplayUnit);
        }
        return dreamValue;
    }

    private void UpdateThresholdValue(double uiInput)
    {
        if (_comp == null)
        {
            return;
        }

        // Convert from display units to dream value
        if (!_isOutput)
        {
            _comp.Threshold = DisplayUnitOption.ConvertInputUnitToDream(uiInput, _unitType.DisplayUnit);
        }
        else
        {
            _comp.Threshold = DisplayUnitOption.ConvertOutputUnitToDream(uiInput, _unitType.DisplayUnit, _ampConfig, _limiterConfig);
        }
        _comp.SetFeatureInfo(this);
        // Raised so the view shows the value read back and converted from the stored dream value.
        this.RaisePropertyChanged(nameof(Threshold));
    }

    private void OnCompUpdated(object? sender, FeatureEventArgs e)
    {
        // All five properties are raised, because the event does not say which value changed.
        this.RaisePropertyChanged(nameof(IsEnabled));
        this.RaisePropertyChanged(nameof(Threshold));
        this.RaisePropertyChanged(nameof(Ratio));
        this.RaisePropertyChanged(nameof(Attack));
        this.RaisePropertyChanged(nameof(Release));
    }
}
