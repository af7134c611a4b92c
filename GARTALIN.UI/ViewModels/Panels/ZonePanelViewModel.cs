/*
 * Shows each of the two outputs' mode and Hi-Z state, worked out from the device's dip switches,
 * and lets the user switch each of two inputs between analogue and another source through the
 * input source feature. The constructor subscribes to both features when a device is present,
 * reads them and sets the initial state. Later device changes come through the two handlers, which
 * refresh the labels and the input flags.
 */
using GARTALIN.Core;
using GARTALIN.Core.Features;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Panels;

public class ZonePanelViewModel : ViewModelBase
{
    private IInputSource? _inputSource;
    private IDipSwitches? _dipSwitches;

    /// <summary>
    /// False when no dip switch feature is present.
    /// </summary>
    public bool InputRoutingEnabled => _dipSwitches?.InputRoute ?? false;

    /// <summary>
    /// Shown until the dip switches are read.
    /// </summary>
    private string _output1mode = "8Ω";
    public string Output1Mode
    {
        get => _output1mode;
        set { this.RaiseAndSetIfChanged(ref _output1mode, value); }
    }

    private string _output2mode = "100V";
    public string Output2Mode
    {
        get => _output2mode;
        set { this.RaiseAndSetIfChanged(ref _output2mode, value); }
    }

    private bool _output1IsHiZ = false;
    public bool Output1IsHiZ
    {
        get => _output1IsHiZ;
        set { this.RaiseAndSetIfChanged(ref _output1IsHiZ, value); }
    }

    private bool _output2IsHiZ = false;
    public bool Output2IsHiZ
    {
        get => _output2IsHiZ;
        set { this.RaiseAndSetIfChanged(ref _output2IsHiZ, value); }
    }

    private bool _isInput1Analogue = true;
    public bool IsInput1Analogue
    {
        get => _isInput1Analogue;
        // The setter neither stores the value nor notifies; the flag changes only when
        // OnInputSourceChanged reports the device's state.
        set { UpdateInputSource(value, 0); }
    }

    private bool _isInput2Analogue = true;
    public bool IsInput2Analogue
    {
        get => _isInput2Analogue;
        set { UpdateInputSource(value, 1); }
    }

    public ZonePanelViewModel()
    {
        if (DeviceManager.Instance.CurrentDevice != null)
        {
            SetupInputRouting();
        }
    }

    /// <summary>
    /// The order matters: the index is AmpConfig times 2 plus LimiterConfig, so each pair of bits
    /// picks one mode.
    /// </summary>
    public string[] _outputModes = ["8Ω", "4Ω", "100V", "70V"];

    private void SetupInputRouting()
    {
        var device = DeviceManager.Instance.CurrentDevice;
        if (device != null)
        {
            _dipSwitches = device.GetFeature<IDipSwitches>();
            if (_dipSwitches != null)
            {
                _dipSwitches.OnFeatureChanged += OnDipSwitchesChanged;
                _dipSwitches.ReadFeatureInfo();
                UpdateRoutingInfo(_dipSwitches);
            }

            _inputSource = device.GetFeature<IInputSource>();
            if (_inputSource != null)
            {
                _inputSource.OnFeatureChanged += OnInputSourceChanged;
                _inputSource.ReadFeatureInfo();
                // Source 0 means analogue; any other value counts as not analogue.
                _isInput1Analogue = _inputSource.InputSource[0] == 0;
                _isInput2Analogue = _inputSource.InputSource[1] == 0;
            }
        }
    }

    private void OnDipSwitchesChanged(object? sender, FeatureEventArgs e)
    {
        this.RaisePropertyChanged(nameof(InputRoutingEnabled));

        // Reads the feature from e.Sender rather than from the sender argument.
        if (e.Sender is IDipSwitches ds)
        {
            UpdateRoutingInfo(ds);
        }
    }

    private void UpdateRoutingInfo(IDipSwitches dipSwitches)
    {
        // Example: amp bit set and limiter bit clear gives 2 | 0 = 2, which is "100V"; both bits
        // set gives 3, which is "70V".
        int index = dipSwitches.AmpConfig[0] ? 2 : 0 ;
        index |= dipSwitches.LimiterConfig[0] ? 1 : 0;
        Output1Mode = _outputModes[index];

        index = dipSwitches.AmpConfig[1] ? 2 : 0;
        index |= dipSwitches.LimiterConfig[1] ? 1 : 0;
        Output2Mode = _outputModes[index];

        // Hi-Z follows the amp bit alone, so it is true for the "100V" and "70V" modes.
        Output1IsHiZ = dipSwitches.AmpConfig[0];
        Output2IsHiZ = dipSwitches.AmpConfig[1];
    }

    private void UpdateInputSource(bool isAnalog, int location)
    {
        if (_inputSource == null)
        {
            return;
        }

        // Writes straight into the feature's array, then pushes the whole feature with
        // SetFeatureInfo.
        _inputSource.InputSource[location] = isAnalog ? 0 : 1;
        _inputSource.SetFeatureInfo(null);
    }

    private void OnInputSourceChanged(object? sender, FeatureEventArgs e)
    {
        if (e.Sender is IInputSource inputSource)
        {
            _isInput1Analogue = inputSource.InputSource[0] == 0;
            _isInput2Analogue = inputSource.InputSource[1] == 0;
            // Both inputs are raised, because the event does not say which one changed.
            this.RaisePropertyChanged(nameof(IsInput1Analogue));
            this.RaisePropertyChanged(nameof(IsInput2Analogue));
        }
    }
}
