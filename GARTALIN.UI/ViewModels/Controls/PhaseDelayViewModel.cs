using System;
using GARTALIN.Core.Features;
using GARTALIN.Helpers;

namespace GARTALIN.UI.ViewModels.Controls;

/// <summary>
/// View Model for Delaying and Phasing the output.
/// </summary>
public class PhaseDelayViewModel : ViewModelBase
{
    /// <summary>
    /// Action to excute on amp settings change.
    /// </summary>
    private Action? _onUpdateAmp;

    /// <summary>
    /// Whether our Phase is enabled.
    /// </summary>
    private bool _phaseEnabled;

    /// <summary>
    /// Whether our Delay is enabled.
    /// </summary>
    private bool _delayEnabled = true;

    /// <summary>
    /// The amount of time to delay in Samples.
    /// </summary>
    private double _delayTimeSamples;

    /// <summary>
    /// The amount of time to delay in MS.
    /// </summary>
    private double _delayTimeMs;

    /// <summary>
    /// The amount of time to delay in meters.
    /// </summary>
    private double _delayTimeMeters;

    /// <summary>
    /// The amount of just feet to delay.
    /// </summary>
    private double _delayTimeJustFeet;

    /// <summary>
    /// The amount of just inches to delay.
    /// </summary>
    private double _delaytimeJustInches;

    /// <summary>
    /// The device Delay and Phase feature.
    /// </summary>
    private IDelayPhase? _delayPhase;

    /// <summary>
    /// Gets or sets whether our Phase is enabled.
    /// </summary>
    public bool PhaseEnabled
    {
        get => _phaseEnabled;
        set
        {
            this.RaiseAndSetIfChanged(ref _phaseEnabled, value);
            UpdateAmp();
        }
    }

    /// <summary>
    /// Gets or sets whether our Delay is enabled.
    /// </summary>
    public bool DelayEnabled
    {
        get => _delayEnabled;
        set
        {
            this.RaiseAndSetIfChanged(ref _delayEnabled, value);
            UpdateAmp();
        }
    }

    /// <summary>
    /// Gets or sets our delay time in Ms.
    /// </summary>
    public double DelayTimeMs
    {
        get => _delayTimeMs;
        set
        {
            this.RaiseAndSetIfChanged(ref _delayTimeMs, value);
            // The value times 48 gives samples at 48 kHz; for example 2 ms becomes 96 samples.
            UpdateDelay(value * 48);

            // UpdateDelay clamps and rounds every unit, so all four are raised again to show the
            // values as they really are.
            this.RaisePropertyChanged(nameof(DelayTimeMs));
            this.RaisePropertyChanged(nameof(DelayTimeMeters));
            this.RaisePropertyChanged(nameof(DelayTimeFeet));
            this.RaisePropertyChanged(nameof(DelayTimeInches));
        }
    }

    /// <summary>
    /// Gets or sets our delay time in Meters.
    /// </summary>
    public double DelayTimeMeters
    {
        get => _delayTimeMeters;
        set
        {
            this.RaiseAndSetIfChanged(ref _delayTimeMeters, value);
            // Meters are turned into ms and then into samples, so every unit goes through the same
            // clamp in UpdateDelay.
            UpdateDelay(MathHelper.MetersToMilliseconds(value) * 48);

            this.RaisePropertyChanged(nameof(DelayTimeMs));
            this.RaisePropertyChanged(nameof(DelayTimeMeters));
            this.RaisePropertyChanged(nameof(DelayTimeFeet));
            this.RaisePropertyChanged(nameof(DelayTimeInches));
        }
    }

    /// <summary>
    /// Gets or sets the just feet component of our delay time.
    /// </summary>
    public double DelayTimeFeet
    {
        get => _delayTimeJustFeet;
        set
        {
            this.RaiseAndSetIfChanged(ref _delayTimeJustFeet, value);
            // Feet and inches are joined into one length, so changing either one keeps the other.
            var meters = MathHelper.FeetInchesToMeters(value, _delaytimeJustInches);
            UpdateDelay(MathHelper.MetersToMilliseconds(meters) * 48);

            this.RaisePropertyChanged(nameof(DelayTimeMs));
            this.RaisePropertyChanged(nameof(DelayTimeMeters));
            this.RaisePropertyChanged(nameof(DelayTimeFeet));
            this.RaisePropertyChanged(nameof(DelayTimeInches));
        }
    }

    /// <summary>
    /// Gets or sets the just inches component of our delay time.
    /// </summary>
    public double DelayTimeInches
    {
        get => _delaytimeJustInches;
        set
        {
            this.RaiseAndSetIfChanged(ref _delaytimeJustInches, value);
            var meters = MathHelper.FeetInchesToMeters(_delayTimeJustFeet, value);
            UpdateDelay(MathHelper.MetersToMilliseconds(meters) * 48);

            this.RaisePropertyChanged(nameof(DelayTimeMs));
            this.RaisePropertyChanged(nameof(DelayTimeMeters));
            this.RaisePropertyChanged(nameof(DelayTimeFeet));
            this.RaisePropertyChanged(nameof(DelayTimeInches));
        }
    }

    /// <summary>
    /// Sets up the delay Phase.
    /// </summary>
    /// <param name="delayPhase">Delay Phase Feature.</param>
    public void SetDelayPhase(IDelayPhase? delayPhase)
    {
        if (delayPhase is null)
        {
            return;
        }

        _delayPhase = delayPhase;
        // The fields are read right after ReadFeatureInfo; if that read does not finish at once
        // they keep the feature's earlier values.
        _delayPhase.ReadFeatureInfo();

        _delayEnabled = _delayPhase.Enabled;
        _phaseEnabled = _delayPhase.Phase;
        // The device holds twice the sample count; halving here matches the doubling in UpdateAmp.
        // For example a device Time of 192 gives 96 samples, or 2 ms.
        UpdateDelay(_delayPhase.Time / 2);
        // UpdateDelay above runs before this subscription, so the first load does not write back
        // to the amplifier.
        _onUpdateAmp += UpdateAmp;
    }

    /// <summary>
    /// Updates our Delay amount.
    /// </summary>
    /// <param name="samples">Amount of time in samples.</param>
    public void UpdateDelay(double samples)
    {
        // The delay is kept within 0 to 6720 samples, which is 140 ms at 48 kHz.
        samples = Math.Clamp(samples, 0, 6720);

        _delayTimeSamples = samples;

        // Time in ms (Assuming 48kHz)
        _delayTimeMs = Math.Round(_delayTimeSamples / 48, 2);

        // Time in meters
        _delayTimeMeters = Math.Round(MathHelper.MillisecondsToMeters(_delayTimeMs), 2);

        // Just feet and inches
        var feetInches = MathHelper.MetersToFeetInches(_delayTimeMeters);
        var feet = feetInches.Item1;
        var inches = feetInches.Item2;

        _delayTimeJustFeet = Math.Round(feet, 2);
        _delaytimeJustInches = Math.Round(inches, 2);
        // Every delay change is sent to the device at once; the setters only raise property
        // changes after this.
        _onUpdateAmp?.Invoke();
    }

    /// <summary>
    /// Updates our DelayPhase on the amplifier.
    /// </summary>
    private void UpdateAmp()
    {
        if (_delayPhase is null)
        {
            return;
        }

        _delayPhase.Enabled = DelayEnabled;
        _delayPhase.Phase = PhaseEnabled;
        // The cast cuts the fractional sample count toward zero before it is doubled, for example
        // 96.7 gives 192.
        _delayPhase.Time = (int)_delayTimeSamples * 2;
        // Passes null as the source, unlike the other features, which pass the view model.
        _delayPhase.SetFeatureInfo(null);
    }
}
