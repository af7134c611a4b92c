using GARTALIN.Core.Features;
using OutputChannel = GARTALIN.Core.Features.OutputChannel;
using GARTALIN.UI.Controls;
using GARTALIN.Controls.Dialogs;
using GARTALIN.UI.Helpers;
using GARTALIN.Localisation;

namespace GARTALIN.UI.ViewModels.Controls;

/// <summary>
/// ViewModel for our Power Sharing amplifiers.
/// </summary>
public class OutputLimitersViewModel : ViewModelBase
{
    /// <summary>
    /// String constant.
    /// </summary>
    private static string _powerSharingEnable = "POWER_EnablePowerSharing",
        _powerSharingDisable = "POWER_DisablePowerSharing";

    /// <summary>
    /// Whether our amplifiers are in Power Sharing Mode.
    /// </summary>
    private bool _showPowerSharing;

    /// <summary>
    /// Our current channel position.
    /// </summary>
    private int _position;

    /// <summary>
    /// Peak Limiter.
    /// </summary>
    private CompressorLimiterViewModel _peakLimitVM = new();

    /// <summary>
    /// RMS Limiter.
    /// </summary>
    private CompressorLimiterViewModel _rmsLimitVM = new();

    /// <summary>
    /// LimiterMode Feature.
    /// </summary>
    private ILimiterMode? _limiterModeFeature;

    /// <summary>
    /// Powersharing Status Text.
    /// </summary>
    private string _powerSharingText = Localiser.Instance[_powerSharingEnable];

    /// <summary>
    /// Whether we're in fast or custom mode.
    /// </summary>
    public bool LimiterMode
    {
        get => _limiterModeFeature?.Mode ?? false;
        set => UpdateLimiterModeValue(value, (lm, v) => lm.Mode = v);
    }

    /// <summary>
    /// Whether our Power Saving is Enabled.
    /// </summary>
    public bool PowerSavingEnabled
    {
        get => _limiterModeFeature?.PowerSavingEnabled ?? false;
        set => UpdateLimiterModeValue(value, (lm, v) => lm.PowerSavingEnabled = v);
    }

    /// <summary>
    /// Gets or sets the Peak ViewModel.
    /// </summary>
    public CompressorLimiterViewModel PeakLimitVM
    {
        get => _peakLimitVM;
        set => this.RaiseAndSetIfChanged(ref _peakLimitVM, value);
    }

    /// <summary>
    /// Gets or sets the RMS ViewModel.
    /// </summary>
    public CompressorLimiterViewModel RmsLimitVM
    {
        get => _rmsLimitVM;
        set => this.RaiseAndSetIfChanged(ref _rmsLimitVM, value);
    }

    /// <summary>
    /// Gets or sets whether our Pability is in Power sharing mode.
    /// </summary>
    public bool ShowPowerSharing
    {
        get => _showPowerSharing;
        set => this.RaiseAndSetIfChanged(ref _showPowerSharing, value);
    }

    /// <summary>
    /// Gets or sets the Powersharing Text.
    /// </summary>
    public string PowerSharingText
    {
        get => _powerSharingText;
        // The setter takes a resource key and stores its translated text, so callers must pass a
        // key, never display text.
        set => this.RaiseAndSetIfChanged(ref _powerSharingText, Localiser.Instance[value]);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutputLimitersViewModel"/> class.
    /// </summary>
    public OutputLimitersViewModel()
    {
        Localiser.OnLanguageChanged += () =>
        {
            // The key is chosen from PowerSavingEnabled, the same rule LimiterModeUpdated uses, so
            // the text stays in step after a language switch.
            PowerSharingText = PowerSavingEnabled ? _powerSharingDisable : _powerSharingEnable;
        };
    }

    /// <summary>
    /// Sets the OutputLimiters.
    /// </summary>
    /// <param name="channel">Channel Limiters to set.</param>
    public void SetOutputLimiters(OutputChannel? channel)
    {
        if (channel is null)
        {
            return;
        }

        PeakLimitVM.SetCompressorLimiter(channel.PeakLimiter, true, channel.Position);
        
        // Min Attack cannot be lower than 7 for RMS
        RmsLimitVM.MinAttack = 7;
        RmsLimitVM.SetCompressorLimiter(channel.RMSLimiter, true, channel.Position);

        // The position is set before the mode feature is read, because LimiterModeUpdated checks
        // it.
        _position = channel.Position;

        _limiterModeFeature = channel.LimiterMode;
        if (_limiterModeFeature is not null)
        {
            _limiterModeFeature.OnFeatureChanged += LimiterModeUpdated;
            _limiterModeFeature.ReadFeatureInfo();
        }
    }

    /// <summary>
    /// Shows the Peak Limiter Dialog.
    /// </summary>
    public void ShowPeakLimiter()
    {
        var dialog = DialogBuilder.Create(WindowManager.DialogManager)
            .SetViewModel(dialog =>
            {
                return new LimiterDialog(dialog, _peakLimitVM);
            })
            .SetCanDissmissWithClick(true)
            .Build();

        WindowManager.DialogManager.TryShowDialog(dialog);
    }

    /// <summary>
    /// Shows the RMS Limiter Dialog.
    /// </summary>
    public void ShowRMSLimiter()
    {
        var dialog = DialogBuilder.Create(WindowManager.DialogManager)
            .SetViewModel(dialog =>
            {
                return new LimiterDialog(dialog, _rmsLimitVM);
            })
            .SetCanDissmissWithClick(true)
            .Build();

        WindowManager.DialogManager.TryShowDialog(dialog);
    }

    /// <summary>
    /// Updates the Limiter Mode and save.
    /// </summary>
    /// <typeparam name="T">Property type.</typeparam>
    /// <param name="newValue">New value.</param>
    /// <param name="updateAction">Action to update the property.</param>
    private void UpdateLimiterModeValue<T>(T newValue, System.Action<ILimiterMode, T> updateAction)
    {
        if (_limiterModeFeature is null)
        {
            return;
        }

        updateAction?.Invoke(_limiterModeFeature, newValue);
        _limiterModeFeature.SetFeatureInfo(this);
    }

    /// <summary>
    /// LimiterMode Updated Event Handler.
    /// </summary>
    /// <param name="sender">Event sender.</param>
    /// <param name="e">Event args.</param>
    private void LimiterModeUpdated(object? sender, FeatureEventArgs e)
    {
        // For now, we only update the UI if this is the main output pairing.
        if (_position == 0)
        {
            // The panel is shown only when Mode is false; a null feature compares as not false and
            // hides it.
            ShowPowerSharing = _limiterModeFeature?.Mode == false;
            // A null feature counts as power saving off, so the enable text is shown.
            PowerSharingText = (_limiterModeFeature?.PowerSavingEnabled ?? false) ? _powerSharingDisable : _powerSharingEnable;
        }

        // Update UI
        this.RaisePropertyChanged(nameof(LimiterMode));
        // This is raised even when RaiseAndSetIfChanged has already raised it, so channels other
        // than 0 still refresh.
        this.RaisePropertyChanged(nameof(ShowPowerSharing));
        this.RaisePropertyChanged(nameof(PowerSavingEnabled));
    }
}
