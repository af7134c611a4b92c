/*
 * Backs the settings panel: it shows the app version, and the language and input and output
 * display units it offers are written to the shared AppConfig and saved at once. It also offers a
 * factory reset of the current device behind a yes/no prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Styling;
using GARTALIN.Core;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.Theme;
using GARTALIN.UI.Helpers;
using GARTALIN.Updater;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Panels;

public class SettingsPanelViewModel : ViewModelBase
{
    /// <summary>
    /// The shared config object itself; the setters change it in place before calling
    /// ConfigManager.Save.
    /// </summary>
    private AppConfig _config = ConfigManager.Config;

    private Version? _currentVersion;
    /// <summary>
    /// ToString(3) gives major.minor.build, for example "1.4.2"; "Unknown" is shown when no version
    /// was found.
    /// </summary>
    public string CurrentVersion => _currentVersion?.ToString(3) ?? "Unknown";

    private string _selectedLanguage = "";

    public static string[] Languages => [.. Localiser.Languages.Keys];

    public string SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            // Saves only when a different language is chosen; the setter raises no change
            // notification.
            if (_selectedLanguage != value)
            {
                _selectedLanguage = value;
                _config.Language = value;
                ConfigManager.Save();
            }
        }
    }

    public List<DisplayUnitOption> InputDisplayUnits => Constants.InputDisplayUnits;
    public List<DisplayUnitOption> OutputDisplayUnits => Constants.OutputDisplayUnits;

    private DisplayUnitOption _selectedInputDisplayUnit;
    private DisplayUnitOption _selectedOutputDisplayUnit;

    public DisplayUnitOption SelectedInputDisplayUnit
    {
        get => _selectedInputDisplayUnit;
        set
        {
            // Writes and saves only when a different option is chosen, then notifies the view.
            if (_selectedInputDisplayUnit != value)
            {
                _selectedInputDisplayUnit = value;
                _config.InputDisplayUnit = value.DisplayUnit;
                ConfigManager.Save();
                this.RaisePropertyChanged(nameof(SelectedInputDisplayUnit));
            }
        }
    }

    public DisplayUnitOption SelectedOutputDisplayUnit
    {
        get => _selectedOutputDisplayUnit;
        set
        {
            if (_selectedOutputDisplayUnit != value)
            {
                _selectedOutputDisplayUnit = value;
                _config.OutputDisplayUnit = value.DisplayUnit;
                ConfigManager.Save();
                this.RaisePropertyChanged(nameof(SelectedOutputDisplayUnit));
            }
        }
    }

    public SettingsPanelViewModel()
    {
        _currentVersion = SoftwareManager.GetCurrentVersion();
        this.RaisePropertyChanged(nameof(CurrentVersion));

        _selectedLanguage = _config.Language;
        this.RaisePropertyChanged(nameof(SelectedLanguage));

        // Falls back to the first option when the configured unit is not in the list; the config
        // itself is not changed by this fallback.
        _selectedInputDisplayUnit = InputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == _config.InputDisplayUnit)
                ?? InputDisplayUnits[0];
        _selectedOutputDisplayUnit = OutputDisplayUnits.FirstOrDefault(x => x.DisplayUnit == _config.OutputDisplayUnit)
                ?? OutputDisplayUnits[0];
    }

    public void OnResetDeviceToFactoryDefaults()
    {
        WindowManager.ShowYesNoMessage(Localiser.Instance["Settings_ResetDeviceQuery"], ResetDeviceResult, Localiser.Instance["Settings_ResetDeviceTitle"], true); 
    }

    /// <summary>
    /// Callback for the prompt; the device is reset only on a yes answer, and nothing happens
    /// without a device.
    /// </summary>
    private void ResetDeviceResult(bool result)
    {
        if (result)
        {
            DeviceManager.Instance.CurrentDevice?.ResetToFactoryDefaults();
        }
    }
}
