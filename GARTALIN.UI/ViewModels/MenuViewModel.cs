/*
 * Builds one instance of each menu panel up front and exposes the selected panel through
 * CurrentView, starting with home. The Show methods only switch which existing panel is current,
 * so the same panel object is reused on every visit. WindowLoaded, called separately from the
 * constructor, creates the firmware version checker and starts the software update check.
 */
using Avalonia.Controls;
using GARTALIN.UI.Helpers;
using ReactiveUI;
using Serilog;

namespace GARTALIN.UI.ViewModels;

public class MenuViewModel : ViewModelBase
{
    private UserControl _currentView;

    private HomePanel _homePanel;
    private InputPanel _inputPanel;
    private OutputPanel _outputPanel;
    private ZonePanel _zonePanel;
    private SettingsPanel _settingsPanel;
    private AboutPanel _aboutPanel;
    private DebugPanel _debugPanel;

    /// <summary>
    /// Created only in WindowLoaded, so it stays null until that method runs.
    /// </summary>
    private FirmwareVersionChecker _fwChecker;

    public UserControl CurrentView
    {
        get => _currentView;
        set => this.RaiseAndSetIfChanged(ref _currentView, value);
    }

    public MenuViewModel()
    {
        _homePanel = new HomePanel();
        _inputPanel = new InputPanel();
        _outputPanel = new OutputPanel();
        _zonePanel = new ZonePanel();
        _settingsPanel = new SettingsPanel();
        _aboutPanel = new AboutPanel();
        _debugPanel = new DebugPanel();

        _currentView = _homePanel;
        Log.Information("[MVM] Loaded");
    }

    public void WindowLoaded()
    {
        _fwChecker = new FirmwareVersionChecker();
        SoftwareVersionChecker.CheckForUpdates();
    }

    public void ShowHome() => CurrentView = _homePanel;
    public void ShowInput() => CurrentView = _inputPanel;
    public void ShowOutput() => CurrentView = _outputPanel;
    public void ShowZone() => CurrentView = _zonePanel;
    public void ShowSettings() => CurrentView = _settingsPanel;
    public void ShowAbout() => CurrentView = _aboutPanel;
    public void ShowDebug() => CurrentView = _debugPanel;
}
