/*
 * Holds the main window's top-level view and swaps it as the device connection changes. It shows a
 * start view at launch and on disconnect, and an update screen or the menu on connect. The
 * constructor subscribes to the device manager's connection event and takes the toast and dialog
 * managers from the window manager, which the disconnect path uses to clear open messages.
 */
using Avalonia.Controls;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Controls.Toasts;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Helpers;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.Views;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels;
public class MainWindowViewModel : ViewModelBase
{
    private UserControl _mainView;
    private bool _isWindows = true;

    public UserControl MainView
    {
        get => _mainView;
        set => this.RaiseAndSetIfChanged(ref _mainView, value);
    }

    public bool IsWindows
    {
        get => _isWindows;
        set => this.RaiseAndSetIfChanged(ref _isWindows, value);
    }

    public IToastManager ToastManager { get; }
    public IDialogManager DialogManager { get; }

    public MainWindowViewModel()
    {
        IsWindows = SystemInfo.IsWindows();
        _mainView = new StartView();
        DeviceManager.Instance.OnConnectionChanged += OnDeviceConnected;
        ToastManager = WindowManager.ToastManager;
        DialogManager = WindowManager.DialogManager;
    }

    /// <summary>
    /// A connected report with a null device falls to the else branch and is handled like a
    /// disconnect.
    /// </summary>
    public void OnDeviceConnected(bool connected, IDevice device)
    {
        if (connected && device != null)
        {
            // The update check comes first, so a device needing an update never reaches the menu.
            if (device.UpdateRequired)
            {
                MainView = new UpdateRequiredView();
                return;
            }
            MainView = new MenuView();
        }
        else
        {
            ToastManager.DismissAll();
            DialogManager.DismissDialog();
            MainView = new StartView();
        }
    }
}
