using GARTALIN.Core.Features;
using GARTALIN.Core.Features.EQ;
using GARTALIN.UI.ViewModels.Controls.EQ;

namespace GARTALIN.UI.ViewModels.Controls;

/// <summary>
/// ViewModel for controlling the Crossover featire.
/// </summary>
public class CrossoverViewModel : ChannelEQViewModel
{
    /// <summary>
    /// Device Crossover feature.
    /// </summary>
    private ICrossover? _crossover;

    /// <summary>
    /// Crossover Magnitudes for EQ Graph.
    /// </summary>
    private List<double> _crossoverMagnitudes = [];

    /// <summary>
    /// Whether the HPF is enabled.
    /// </summary>
    public bool IsHPFEnabled
    {
        // Reads straight from the device feature, so the value shown is whatever the crossover
        // last reported, and false while no crossover is set.
        get => _crossover?.HpfEnabled ?? false;
        // The setter raises no property change itself; the view refreshes when the device answers
        // and CrossoverUpdated runs.
        set => UpdateCrossEnabled(value, true);
    }

    /// <summary>
    /// Whether the LPF is enabled.
    /// </summary>
    public bool IsLPFEnabled
    {
        get => _crossover?.LpfEnabled ?? false;
        set => UpdateCrossEnabled(value, false);
    }

    /// <inheritdoc/>
    public override bool IsEnabled { get; set; } = false;

    /// <summary>
    /// Highpass Rolloff Type.
    /// </summary>
    public CrossOverType HighPassType
    {
        get => _crossover?.HighPassType ?? default;
        // The lambda writes the captured value rather than its v parameter; both hold the same
        // value here.
        set => UpdateProperty(value, nameof(HighPassType), (c, v) => c.HighPassType = value);
    }

    /// <summary>
    /// Lowpass Rolloff Type.
    /// </summary>
    public CrossOverType LowPassType
    {
        get => _crossover?.LowPassType ?? default;
        set => UpdateProperty(value, nameof(LowPassType), (c, v) => c.LowPassType = value);
    }

    /// <summary>
    /// HighPassFrequency Frequency.
    /// </summary>
    public float HighPassFrequency
    {
        get => _crossover?.HighPassFrequency ?? 0;
        set => UpdateProperty(value, nameof(HighPassFrequency), (c, v) => c.HighPassFrequency = value);
    }

    /// <summary>
    /// LowPassFrequency Frequency.
    /// </summary>
    public float LowPassFrequency
    {
        get => _crossover?.LowPassFrequency ?? 0;
        set => UpdateProperty(value, nameof(LowPassFrequency), (c, v) => c.LowPassFrequency = value);
    }

    /// <summary>
    /// List of CrossoverTypes to choose from.
    /// </summary>
    public List<CrossOverType> CrossoverTypes { get; set; } =
        [
            CrossOverType.BW6,
            CrossOverType.BW12,
            CrossOverType.BW24,
            CrossOverType.BW36,
            CrossOverType.LR24,
            CrossOverType.LR36
        ];

    /// <summary>
    /// Extended list of CrossoverTypes to choose from.
    /// </summary>
    public List<CrossOverType> CrossoverTypesExt { get; set; } =
        [
            CrossOverType.BW6,
            CrossOverType.BW12,
            CrossOverType.BW24,
            CrossOverType.BW36,
            CrossOverType.BW48,
            CrossOverType.LR24,
            CrossOverType.LR36,
            CrossOverType.LR48
        ];

    /// <summary>
    /// Updates the CrossoverEnabled property.
    /// </summary>
    /// <param name="value">New Value.</param>
    /// <param name="isHPF">Whether to update HPF or LPF.</param>
    private void UpdateCrossEnabled(bool value, bool isHPF)
    {
        // Setting the flag before SetCrossover has run is silently dropped, so a binding that
        // fires early leaves the device unchanged.
        if (_crossover is null)
        {
            return;
        }

        if (isHPF)
        {
            _crossover.HpfEnabled = value;
        }
        else
        {
            _crossover.LpfEnabled = value;
        }

        UseSingleSlopeForSteepHighPass();
        // Passing this as the source of the change lets the feature tell this view model apart
        // from other listeners.
        _crossover.SetFeatureInfo(this);
    }

    /// <summary>
    /// Crossover Updated Event Handler.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event args.</param>
    private void CrossoverUpdated(object? sender, FeatureEventArgs e)
    {
        if (_crossover is null)
        {
            return;
        }

        // Calculate graph values
        if (_crossover.Enabled)
        {
            // Magnitudes are only recalculated while the crossover is enabled, so the list keeps
            // its last values when it is disabled; AddAdditionalMagnitudes checks Enabled again
            // for that reason.
            EQGraphConstants.GetMagnitudesFromEQBands(_crossoverMagnitudes, _crossover.Bands);
        }

        // Update UI
        this.RaisePropertyChanged(nameof(IsHPFEnabled));
        this.RaisePropertyChanged(nameof(IsLPFEnabled));
        this.RaisePropertyChanged(nameof(HighPassType));
        this.RaisePropertyChanged(nameof(LowPassType));
        this.RaisePropertyChanged(nameof(HighPassFrequency));
        this.RaisePropertyChanged(nameof(LowPassFrequency));
        // Rebuilds the summed curve so that it picks up the new crossover magnitudes.
        UpdateEntireEQ();
    }

    /// <inheritdoc/>
    protected override double AddAdditionalMagnitudes(double totalMag, int index)
    {
        if (_crossover is not null && _crossover.Enabled)
        {
            // Indexes past the end of the list add 0 dB, which covers the empty list before the
            // first update.
            totalMag += index < _crossoverMagnitudes.Count ? _crossoverMagnitudes[index] : 0;
        }

        return totalMag;
    }

    /// <summary>
    /// Update A Property and save.
    /// </summary>
    /// <typeparam name="T">Property type.</typeparam>
    /// <param name="newValue">New value.</param>
    /// <param name="propertyName">Name of the property to update on screen.</param>
    /// <param name="updateAction">Action to update the property.</param>
    private void UpdateProperty<T>(T newValue, string propertyName, System.Action<ICrossover, T> updateAction)
    {
        if (_crossover is null)
        {
            return;
        }

        // The property change is raised after the write and save, so bindings read back the value
        // the feature now holds.
        updateAction?.Invoke(_crossover, newValue);
        UseSingleSlopeForSteepHighPass();
        _crossover.SetFeatureInfo(this);
        this.RaisePropertyChanged(propertyName);
    }

    /// <summary>
    /// A high-pass slope of more than two biquads takes all four bands (the rule the crossover's
    /// read applies), so the single-slope option follows the chosen high-pass type.
    /// </summary>
    private void UseSingleSlopeForSteepHighPass()
    {
        _crossover!.SingleSlope = _crossover.SingleSlopeIsHighPass =
            BiquadCrossover.OrderBandMap[_crossover.HighPassType].numBands > 2;
    }

    /// <summary>
    /// Setup the Crossover for this ViewModel.
    /// </summary>
    /// <param name="crossover">Device Crossover.</param>
    public void SetCrossover(ICrossover? crossover)
    {
        // A null crossover leaves any earlier one in place and subscribed.
        if (crossover is null)
        {
            return;
        }

        _crossover = crossover;
        // Subscribes before reading so that the reply to ReadFeatureInfo reaches CrossoverUpdated.
        _crossover.OnFeatureChanged += CrossoverUpdated;
        _crossover.ReadFeatureInfo();
    }
}
