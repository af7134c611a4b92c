/*
 * Provides static entry points for showing dialogs, toasts and the file picker from anywhere in
 * the app, all through one shared DialogManager and ToastManager. Each Show method builds its
 * dialog or toast in a local function and runs it directly when called on the UI thread, or posts
 * it to the UI thread without waiting, so callers on other threads return before anything appears.
 * InitialiseWindowManager must run first to record the main window, because the file picker and
 * the yes/no background blur do nothing without it. Results reach callers through the callbacks
 * they pass in rather than through return values.
 */
using GARTALIN.Controls.Dialogs;
using GARTALIN.Controls.Toasts;
using GARTALIN.Core;
using GARTALIN.Helpers;
using GARTALIN.UI.Views;
using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Avalonia.Layout;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.Controls.ApplicationLifetimes;
using Material.Icons;
using System;
using System.Collections.Generic;
using Serilog;
using Avalonia;

namespace GARTALIN.UI.Helpers;

public class WindowManager
{
    /// <summary>
    /// Becomes true only once InitialiseWindowManager has run outside design mode.
    /// </summary>
    public static bool WindowLoaded;

    /// <summary>
    /// The instance is created on first access, although every member shown here is static.
    /// </summary>
    private static readonly Lazy<WindowManager> _instance = new(() => new());
    public static WindowManager Instance => _instance.Value;

    /// <summary>
    /// Every dialog and toast below is built against and queued on these two shared managers.
    /// </summary>
    public static ToastManager ToastManager = new ToastManager();
    public static DialogManager DialogManager = new DialogManager();
    public static MainWindow? MainWindow { get { return _mainWindow; } }
    private static MainWindow? _mainWindow;

    public static void InitialiseWindowManager(MainWindow mainWindow)
    {
        // In the designer the window is not recorded, so _mainWindow stays null and WindowLoaded
        // stays false.
        if (Design.IsDesignMode) { return; }

        Log.Information("[WM] Windows manager loaded.");
        // Reading the instance forces the device manager to be created at this point during
        // startup.
        _ = DeviceManager.Instance;
        _mainWindow = mainWindow;
        WindowLoaded = true;
    }


    public static void ShowErrorMessage(string errorString, string title = "Error", Action? okPressed = null)
    {
        // Runs immediately on the UI thread; from any other thread the dialog is posted there, and
        // the discarded task means this method returns before it is shown.
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowErrorCore();
        }
        else
        {
            var _ = Dispatcher.UIThread.InvokeAsync(ShowErrorCore);
        }
        void ShowErrorCore()
        {
            IDialog dialog = DialogBuilder.Create(DialogManager)
                .SetTitle(title)
                .SetContent(errorString)
                .AddActionButton("EXIT", _ => 
                {
                    // EXIT shuts the app down only under a classic desktop lifetime; otherwise the
                    // button simply closes the dialog.
                    if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime)
                    {
                        lifetime.Shutdown();
                    }
                }, true, "Subtle")
                .AddActionButton("OK", _ => okPressed?.Invoke(), true, "Primary")
                .SetCanDissmissWithClick(true)
                .Build();

            DialogManager.TryShowDialog(dialog);
        }
    }


    public static void ShowNotifyMessage(string messageString, string title = "Notice!")
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowNotifyCore();
        }
        else
        {
            var _ = Dispatcher.UIThread.InvokeAsync(ShowNotifyCore);
        }


        void ShowNotifyCore()
        {
            IDialog dialog = DialogBuilder.Create(DialogManager)
                .SetTitle(title)
                .SetContent(messageString)
                .AddActionButton("OK", _ => { }, true, "Primary")
                .SetCanDissmissWithClick(true)
                .Build();

            DialogManager.TryShowDialog(dialog);
        }
    }

    /// <summary>
    /// resultAction receives false for NO and true for YES; blurBackground dims the main window
    /// while the dialog is up.
    /// </summary>
    public static void ShowYesNoMessage(string messageString, Action<bool>? resultAction = null, string title = "Question", bool canDismissWithClick = true, bool blurBackground = false)
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowYesNoCore();
        }
        else
        {
            var _ = Dispatcher.UIThread.InvokeAsync(ShowYesNoCore);
        }


        void ShowYesNoCore()
        {
            IDialog dialog = DialogBuilder.Create(DialogManager)
                .SetTitle(title)
                .SetContent(messageString)
                .AddActionButton("NO", _ => resultAction?.Invoke(false), true, "")
                .AddActionButton("YES", _ => resultAction?.Invoke(true), true, "")
                .SetCanDissmissWithClick(canDismissWithClick)
                .Build();

            // The blur is applied only if the dialog was actually shown and a main window is
            // recorded.
            if (DialogManager.TryShowDialog(dialog) && blurBackground && _mainWindow is { } window)
            {
                // The blur stays while this dialog shows and goes when it closes, however it closes.
                window.ToggleBlurBackground(true);
                DialogManager.ActiveDialogChanged += OnDialogChanged;
                void OnDialogChanged(object? sender, EventArgs e)
                {
                    // Changes in which this dialog is still the active one are ignored; the first
                    // change away from it removes both the handler and the blur.
                    if (DialogManager.ActiveDialog == dialog) { return; }
                    DialogManager.ActiveDialogChanged -= OnDialogChanged;
                    window.ToggleBlurBackground(false);
                }
            }
        }

    }

    /// <summary>
    /// resultAction receives null on Cancel and the box's text on Ok; defaultText is only a
    /// watermark, so it is never returned as the value.
    /// </summary>
    public static void ShowInputMessage(string message, string defaultText, Action<string?> resultAction, string title = "Input Required")
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowInputMessageCore();
        }
        else
        {
            var _ = Dispatcher.UIThread.InvokeAsync(ShowInputMessageCore);
        }


        void ShowInputMessageCore()
        {
            StackPanel panel = new()
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(10),
                Spacing = 10,
            };


            TextBlock text = new()
            {
                Text = message
            };

            TextBox input = new()
            {
                Width = 200,
                Watermark = defaultText,
            };

            panel.Children.Add(text);
            panel.Children.Add(input);

            IDialog dialog = DialogBuilder.Create(DialogManager)
                .SetTitle(title)
                .SetContent(panel)
                .AddActionButton("Cancel", _ => resultAction?.Invoke(null), true, "Subtle")
                .AddActionButton("Ok", _ => resultAction?.Invoke(input.Text), true, "")
                .SetCanDissmissWithClick(true)
                .Build();

            DialogManager.TryShowDialog(dialog);
        }
    }

    public static async void ShowOpenFileDialog(string title, FilePickerFileType[] fileTypes, Action<string>? fileSelected)
    {
        // With no main window recorded, the method returns without ever invoking fileSelected.
        if (_mainWindow == null) { return; }

        FilePickerOpenOptions options = new()
        {
            Title = title,
            AllowMultiple = false,
            FileTypeFilter = fileTypes
        };

        // Awaited, not blocked on: the picker needs the UI thread it is called from.
        var files = await _mainWindow.StorageProvider.OpenFilePickerAsync(options);

        // An empty string signals that nothing was chosen, and a file with no local path also
        // yields an empty string.
        if (files == null || files.Count < 1)
        {
            fileSelected?.Invoke("");
        }
        else
        {
            fileSelected?.Invoke(files[0].TryGetLocalPath() ?? "");
        }


    }

    /// <summary>
    /// Info and success toasts close on their own after five seconds or when clicked.
    /// </summary>
    public static void ShowInfoToast(string title, string message)
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowInfoCore();
        }
        else
        {
            var _ = Dispatcher.UIThread.InvokeAsync(ShowInfoCore);
        }


        void ShowInfoCore()
        {
            IToast toast = ToastBuilder.Create(ToastManager)
               .SetTitle(title)
               .AddDismissDelay(TimeSpan.FromSeconds(5))
               .SetContent(message)
               .SetCanDismissByClicking(true)
               .SetNotificationType(NotificationType.Information)
               .Build();

            ToastManager.Queue(toast);
        }

    }

    public static void ShowSuccessToast(string title, string message)
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowSuccessCore();
        }
        else
        {
            var _ = Dispatcher.UIThread.InvokeAsync(ShowSuccessCore);
        }

        void ShowSuccessCore()
        {
            IToast toast = ToastBuilder.Create(ToastManager)
               .SetTitle(title)
               .AddDismissDelay(TimeSpan.FromSeconds(5))
               .SetContent(message)
               .SetCanDismissByClicking(true)
               .SetNotificationType(NotificationType.Success)
               .Build();

            ToastManager.Queue(toast);
        }

    }

    /// <summary>
    /// Error toasts get no dismiss delay, so they stay until clicked.
    /// </summary>
    public static void ShowErrorToast(string title, string message)
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowErrorCore();
        }
        else
        {
            // Posted without awaiting, as in the other methods, so the caller does not wait for
            // the toast.
            Dispatcher.UIThread.InvokeAsync(ShowErrorCore);
        }

        void ShowErrorCore()
        {
            IToast toast = ToastBuilder.Create(ToastManager)
               .SetTitle(title)
               .SetContent(message)
               .SetCanDismissByClicking(true)
               .SetNotificationType(NotificationType.Error)
               .Build();

            ToastManager.Queue(toast);

        }
    }

    /// <summary>
    /// Action toasts cannot be dismissed by clicking, so the user must choose one of the two
    /// buttons; cancelText labels the subtle button and confirmText the primary one.
    /// </summary>
    public static void ShowActionToast(string title, string message, Action<IToast>? cancelAction, Action<IToast>? confirmAction, string cancelText = "Later", string confirmText = "Download")
    {
        if (Dispatcher.UIThread.CheckAccess())
        {
            ShowActionCore();
        }
        else
        {
            var _ = Dispatcher.UIThread.InvokeAsync(ShowActionCore);
        }

        void ShowActionCore()
        {
            IToast toast = ToastBuilder.Create(ToastManager)
              .SetTitle(title)
              .SetContent(message)
              .AddActionButton(cancelText, cancelAction, true, "Subtle")
              .AddActionButton(confirmText, confirmAction, true, "Primary")
              .SetCanDismissByClicking(false)
              .SetIcon(MaterialIconKind.InformationVariant)
              .Build();

            ToastManager.Queue(toast);
        }

    }

}
