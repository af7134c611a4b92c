using GARTALIN.Core.Features.EQ;

namespace GARTALIN.Core.Features;

public delegate void FeatureEventHandler(object sender, FeatureEventArgs e);

/// <summary>
/// Audio Domain Features - A list of all the possible general features that could be available for a device
/// </summary>

public interface IFeature
{
    /// <summary>
    /// The name of the feature
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Raised when the feature's values change.
    /// </summary>
    event FeatureEventHandler OnFeatureChanged;
    /// <summary>
    /// Reads the current values from the unit into the feature.
    /// </summary>
    void ReadFeatureInfo();
    /// <summary>
    /// Writes the feature's values to the unit. The sender is passed through so handlers can ignore
    /// changes they caused.
    /// </summary>
    void SetFeatureInfo(object? sender = null);
}

/// <summary>
/// Represents a gain knob, which is just a value and some limits. Compatible for input or output
/// </summary>
public interface IGainAndLevel : IFeature
{
    /// <summary>
    /// Gain is the raw value the unit uses, and GainDB is the same setting in dB.
    /// </summary>
    int Gain { get; set; }
    double GainDB { get; set; }
    double MaxGain { get; set; }
    double MinGain { get; set; }
}

/// <summary>
/// Temperature monitoring system
/// </summary>
public interface ITemperatureMonitor : IPollingFeature
{
    double Temperature { get; set; }
    double TemperatureVolts { get; set; }
}

/// <summary>
/// Dip switches
/// </summary>
public interface IDipSwitches : IPollingFeature
{
    int ZoneCount { get; }
    bool[] AmpConfig { get; set; }
    bool[] LimiterConfig { get; set; }
    bool PowerSavingMode { get; set; }
    bool FrontPanelLocal { get; set; }
    bool InputRoute { get; set; }
    /// <summary>
    /// Reads the switches from the unit right now instead of returning the polled values.
    /// </summary>
    bool[] GetDipState(); // this forcibly reads it
}

/// <summary>
/// Limiter use peak or use rms flag
/// </summary>
public interface ILimiterMode : IFeature
{
    /// <summary>
    /// Chooses between the peak limiter and the RMS limiter.
    /// </summary>
    bool Mode { get; set; }
    bool PowerSavingEnabled { get; set; }
}

/// <summary>
/// Level monitoring - used for input and output monitoring
/// </summary>
public interface ILevelMonitors : IPollingFeature
{
    /// <summary>
    /// Callback run after each poll of the levels.
    /// </summary>
    Action<ILevelMonitors> OnMonitorRead { get; set; }
    int InputChannelCount { get; set; }
    int OutputChannelCount { get; set; }
    double[] InputChannelLevels { get; set; }
    double[] OutputChannelLevels { get; set; }
}

/// <summary>
/// Delay and time and phase
/// </summary>
public interface IDelayPhase : IFeature
{
    bool Enabled { get; set; }
    int Time {  get; set; }
    bool Phase { get; set; }
}

/// <summary>
/// Input Source selector
/// Can be previous inputs or dante
/// </summary>
public interface IInputSource : IFeature
{
    /// <summary>
    /// One source index per input channel.
    /// </summary>
    int[] InputSource { get; set; }
}


/// <summary>
/// A feature that refreshes itself on a timer every PollingTimeMs while it is started.
/// </summary>
public interface IPollingFeature : IFeature
{
    int PollingTimeMs { get; set; }
    void StartPolling();
    void StopPolling();
}
