using System.Linq;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.UI.ViewModels.Panels;

namespace GARTALIN.UI.ViewModels.Controls;

/// <summary>
/// ViewModel for OutputChannels.
/// </summary>
public class OutputChannelViewModel : ViewModelBase
{
    /// <summary>
    /// Title.
    /// </summary>
    private string _title = "";

    /// <summary>
    /// Location.
    /// </summary>
    private int _location;

    /// <summary>
    /// Volume in dB.
    /// </summary>
    private double _level;

    /// <summary>
    /// Device.
    /// </summary>
    private IDevice? _dev;

    /// <summary>
    /// Output Channel.
    /// </summary>
    private OutputChannel? _channel;

    /// <summary>
    /// Crossover ViewModel.
    /// </summary>
    private CrossoverViewModel _crossoverVM = new();

    /// <summary>
    /// Phase Delay ViewModel.
    /// </summary>
    private PhaseDelayViewModel _phaseDelayVM = new();

    /// <summary>
    /// EQ ViewModel.
    /// </summary>
    private OutputEQViewModel _outputEQVM = new();

    /// <summary>
    /// Output Limiters ViewModel.
    /// </summary>
    private OutputLimitersViewModel _outputLimitersVM = new();

    /// <summary>
    /// Gets our Volume.
    /// </summary>
    private IGainAndLevel? _volume;

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title
    {
        get => _title;
        set => this.RaiseAndSetIfChanged(ref _title, value);
    }

    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    public int Location
    {
        get => _location;
        set => this.RaiseAndSetIfChanged(ref _location, value);
    }

    /// <summary>
    /// Gets or sets the channel Volume.
    /// </summary>
    public double VolumeDB
    {
        get => _volume?.GainDB ?? 0;
        // No property change is raised on set; VolumeUpdated refreshes all three values when the
        // device reports back.
        set => UpdateVolume(value, nameof(VolumeDB), (vol, v) => vol.GainDB = v);
    }

    /// <summary>
    /// Gets or sets the channel MininGain.
    /// </summary>
    public double MinGainDB
    {
        // Shows -30 to 18 dB as the slider range until a gain feature is found.
        get => _volume?.MinGain ?? -30;
        set => UpdateVolume(value, nameof(MinGainDB), (vol, v) => vol.MinGain = v);
    }

    /// <summary>
    /// Gets or sets the channel MaxGain.
    /// </summary>
    public double MaxGainDB
    {
        get => _volume?.MaxGain ?? 18;
        set => UpdateVolume(value, nameof(MaxGainDB), (vol, v) => vol.MaxGain = v);
    }

    /// <summary>
    /// Gets or sets the CrossoverVM.
    /// </summary>
    public CrossoverViewModel CrossoverVM
    {
        get => _crossoverVM;
        set => this.RaiseAndSetIfChanged(ref _crossoverVM, value);
    }

    /// <summary>
    /// Gets or sets the PhaseDelayVM.
    /// </summary>
    public PhaseDelayViewModel PhaseDelayVM
    {
        get => _phaseDelayVM;
        set => this.RaiseAndSetIfChanged(ref _phaseDelayVM, value);
    }

    /// <summary>
    /// Gets or sets the OutputEQVM.
    /// </summary>
    public OutputEQViewModel OutputEQVM
    {
        get => _outputEQVM;
        set => this.RaiseAndSetIfChanged(ref _outputEQVM, value);
    }

    /// <summary>
    /// Gets or sets the OutputLimitersVM.
    /// </summary>
    public OutputLimitersViewModel OutputLimitersVM
    {
        get => _outputLimitersVM;
        set => this.RaiseAndSetIfChanged(ref _outputLimitersVM, value);
    }

    /// <summary>
    /// Gets or sets the channel level.
    /// </summary>
    public LevelMonitorViewModel Level { get; set; } = new(0, 0, false);

    /// <summary>
    /// Initializes a new instance of the <see cref="OutputChannelViewModel"/> class for debug view.
    /// </summary>
    public OutputChannelViewModel()
    {
        // Used by the designer only; it leaves every feature unset, so every getter returns its
        // fallback.
        Location = 0;
        Title = "Debug View";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutputChannelViewModel"/> class.
    /// </summary>
    public OutputChannelViewModel(int position = 0)
    {
        Location = position;
        Title = "Output " + (position + 1);
        // The device is fetched once here; a device connected later is not picked up by this
        // instance.
        _dev = DeviceManager.Instance.CurrentDevice;
        // The location must be set before GetChannel, which matches channels by Location.
        Level.Location = position;

        // GetChannel must run first, because every later setup step reads _channel and skips its
        // work while it is null.
        GetChannel();
        SetupLevelMonitor();
        SetupCrossover();
        SetupVolume();
        SetupDelayPhase();
        SetupEQ();
        SetupLimiters();
    }

    /// <summary>
    /// Sets up the Volume objects and listeners.
    /// </summary>
    private void SetupVolume()
    {
        if (_channel is null)
        {
            return;
        }

        var vol = _channel.OutputGain;
        if (vol is not null)
        {
            _volume = vol;
            vol.OnFeatureChanged += VolumeUpdated;
            vol.ReadFeatureInfo();
        }
    }

    /// <summary>
    /// Volume Updated Event Handler.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event args.</param>
    private void VolumeUpdated(object? sender, FeatureEventArgs e)
    {
        // Update UI
        this.RaisePropertyChanged(nameof(VolumeDB));
        this.RaisePropertyChanged(nameof(MinGainDB));
        this.RaisePropertyChanged(nameof(MaxGainDB));
    }

    /// <summary>
    /// Update A Property and save.
    /// </summary>
    /// <typeparam name="T">Property type.</typeparam>
    /// <param name="newValue">New value.</param>
    /// <param name="propertyName">Name of the property to update on screen.</param>
    /// <param name="updateAction">Action to update the property.</param>
    private void UpdateVolume<T>(T newValue, string propertyName, System.Action<IGainAndLevel, T> updateAction)
    {
        if (_volume is null)
        {
            return;
        }

        // The new value is sent to the device at once; the on-screen value changes only when the
        // feature raises OnFeatureChanged.
        updateAction?.Invoke(_volume, newValue);
        _volume.SetFeatureInfo(this);
    }

    /// <summary>
    /// Gets the Channel object from our device.
    /// </summary>
    private void GetChannel()
    {
        if (_dev is null)
        {
            return;
        }

        var features = _dev.GetFeatures<OutputChannel>();
        // If no channel has this position, _channel stays null and the channel shows defaults.
        _channel = features.FirstOrDefault(ch => ch.Position == Location);
    }

    /// <summary>
    /// Sets up the Levelmonitors for the .
    /// </summary>
    private void SetupLevelMonitor()
    {
        if (_dev is null)
        {
            return;
        }

        var monitors = _dev.GetFeature<ILevelMonitors>();
        if (monitors is not null)
        {
            monitors.OnMonitorRead += (lm) =>
            {
                // Location is used directly as an index, so a position past the end of
                // OutputChannelLevels throws inside the monitor callback.
                Level.Level = monitors.OutputChannelLevels[Location];
            };
        }
    }

    /// <summary>
    /// Sets up the DelayPhase ViewModel.
    /// </summary>
    private void SetupDelayPhase() => PhaseDelayVM.SetDelayPhase(_channel?.DelayPhase);

    /// <summary>
    /// Sets up the EQ viewmodel.
    /// </summary>
    private void SetupEQ()
    {
        // Both calls accept null and return early, so no channel check is needed here.
        OutputEQVM.SetBiquadEqualiser(_channel?.EQ);
        // This builds a second CrossoverViewModel on the same crossover, separate from
        // CrossoverVM.
        OutputEQVM.SetCrossover(_channel?.Crossover);
    }

    /// <summary>
    /// Sets up the Crossover ViewModel.
    /// </summary>
    private void SetupCrossover()
    {
        if (_channel is null)
        {
            return;
        }

        CrossoverVM.SetCrossover(_channel.Crossover);
    }

    /// <summary>
    /// Sets up the Limiters viewmodel.
    /// </summary>
    private void SetupLimiters() => OutputLimitersVM.SetOutputLimiters(_channel);
}
