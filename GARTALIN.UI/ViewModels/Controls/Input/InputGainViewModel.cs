/*
 * Connects an input's gain control to the UI. Gain and its limits are read from the bound gain
 * feature, with defaults when none is bound, and writes go back through SetFeatureInfo. A
 * sensitivity picker writes a preset gain, and the device's input source feature decides whether
 * the input shows as analog. Change events from both features re-raise the gain properties and the
 * analog flag.
 */
using GARTALIN.Core;
using GARTALIN.Core.Features;
using GARTALIN.UI.ViewModels.Panels;
using System;
using System.Collections.Generic;

namespace GARTALIN.UI.ViewModels.Controls.Input;

public class InputGainViewModel : ViewModelBase
{
    /// <summary>
    /// A named preset gain; ToString returns the name so list controls display it.
    /// </summary>
    public class GainSensitivity
    {
        public double GainValue;
        public override string ToString()
        {
            return StringName;
        }

        public string StringName = "";

        public GainSensitivity(string name, double value)
        {
            StringName = name;
            GainValue = value;
        }
    }

    private PhaseDelayViewModel? _phaseDelayVM;
    public LevelMonitorViewModel Level { get; set; } = new LevelMonitorViewModel(0, 0, true);

    private IGainAndLevel? _inputGain;

    private IInputSource? _inputSource; // Analog or Digital

    private int _position;

    private bool _isAnalog = true;

    /// <summary>
    /// Selecting an entry writes its GainValue as the gain in dB; for example, the second entry
    /// sets 12.
    /// </summary>
    public static List<GainSensitivity> InputSensitivityTypes { get; } = new List<GainSensitivity>()
    {
        new GainSensitivity("+4dBu", 0.0),
        new GainSensitivity("-10dBv", 12.0),
        new GainSensitivity("0dBu", 4.0),
        new GainSensitivity("0dBv", 2.2)
    };

    private GainSensitivity _inputSensitivity = InputSensitivityTypes[0];
    public GainSensitivity InputSensitivity { get { return _inputSensitivity; } set { UpdateSensitivity(value); } }

    public InputGainViewModel()
    {
        
    }

    public PhaseDelayViewModel? PhaseDelayVM { get => _phaseDelayVM; set => RaiseAndSetIfChanged(ref _phaseDelayVM, value); }

    public double GainDB
    {
        get => _inputGain?.GainDB ?? 0;
        set
        {
            UpdateInputGain(value, (vol, v) => vol.GainDB = v);
        }
    }

    public double MinGainDB
    {
        // Without a bound gain feature, the limits fall back to -100 and 24, and GainDB falls back
        // to 0.
        get => _inputGain?.MinGain ?? -100;
    }

    public double MaxGainDB
    {
        get => _inputGain?.MaxGain ?? 24;
    }

    public bool IsAnalog { get => _isAnalog; set => RaiseAndSetIfChanged(ref _isAnalog, value); }

    public void SetInputGain(IGainAndLevel? inputGain, int position)
    {
        if (inputGain == null) return;
        _inputGain = inputGain;
        // position is both the level meter's location and the index into the source list that
        // InputSourceOnFeatureChanged reads.
        Level.Location = position;
        _inputGain.OnFeatureChanged += OnInputChanged;
        inputGain.ReadFeatureInfo();
        _inputSource = DeviceManager.Instance.CurrentDevice?.GetFeature<IInputSource>();

        _position = position;
        if(_inputSource != null)
            _inputSource.OnFeatureChanged += InputSourceOnFeatureChanged;
    }

    private void InputSourceOnFeatureChanged(object? sender, FeatureEventArgs e)
    {
        // Analog means the source value at this input's position is 0. With no source feature, the
        // comparison is null == 0, which is false, so IsAnalog becomes false.
        IsAnalog = _inputSource?.InputSource[_position] == 0;
    }

    public void AddPhaseDelayModel(PhaseDelayViewModel pdvm)
    {
        PhaseDelayVM = pdvm;
    }

    private void UpdateInputGain<T>(T newValue, Action<IGainAndLevel, T>? updateAction)
    {
        if (_inputGain == null) return;
        updateAction?.Invoke(_inputGain, newValue);
        _inputGain.SetFeatureInfo(this);
    }

    private void OnInputChanged(object? sender, FeatureEventArgs e)
    {
        RaisePropertyChanged(nameof(GainDB));
        RaisePropertyChanged(nameof(MinGainDB));
        RaisePropertyChanged(nameof(MaxGainDB));
    }

    private void UpdateSensitivity(GainSensitivity newSense)
    {
        if (newSense == null) return;
        // Re-selecting the current preset is ignored, so it does not overwrite a gain changed
        // since then.
        if (newSense == _inputSensitivity) return;
        _inputSensitivity = newSense;
        if (_inputGain != null)
        {
            _inputGain.GainDB = _inputSensitivity.GainValue;
            _inputGain.SetFeatureInfo(this);
        }

        RaisePropertyChanged(nameof(InputSensitivity));
    }
}
