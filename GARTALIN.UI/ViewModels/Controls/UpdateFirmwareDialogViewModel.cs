/*
 * Runs a firmware update for the current device and mirrors its progress in a dialog. The
 * constructor finds the device's updater, routes its progress, completion and failure events to
 * handlers on the UI thread, and starts the update on a worker task. A missing device or updater
 * shows an error dialog instead. Progress moves the bar and status text. Completion replaces the
 * dialog with a prompt whose OK button sends the device a restart, and failure logs the error and
 * shows it.
 */
using Avalonia.Threading;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Features;
using GARTALIN.Core.Updater;
using GARTALIN.Localisation;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Controls.EQ;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels.Panels;
using Serilog;
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace GARTALIN.UI.ViewModels.Controls;

public class  UpdateFirmwareDialogViewModel : ViewModelBase
{
    private string _titleText = Localiser.Instance["UPD_UpdatingFirmware"];
    public string TitleText { get => _titleText; set => RaiseAndSetIfChanged(ref _titleText, value); }
    private int _progressBarValue;
    public int ProgressBarValue { get => _progressBarValue; set => RaiseAndSetIfChanged(ref _progressBarValue, value); }
    private bool _showIndeterminateProgressBar;
    public bool ShowIndeterminateProgressBar { get => _showIndeterminateProgressBar; set => RaiseAndSetIfChanged(ref _showIndeterminateProgressBar, value); }
    private string _currentStatus = "";
    public string CurrentStatus { get => _currentStatus; set => RaiseAndSetIfChanged(ref _currentStatus, value); }

    private IFirmwareUpdater? _firmwareUpdater;

    public UpdateFirmwareDialogViewModel()
    {
        IDevice? device = DeviceManager.Instance.CurrentDevice;
        if (device == null)
        {
            // The constructor returns here without starting an update; the error path also
            // dismisses the current dialog.
            ShowErrorMessage("No Device Found!");
            return;
        }

        _firmwareUpdater = device.FirmwareUpdater;
        if (_firmwareUpdater == null)
        {
            ShowErrorMessage("Cannot load firmware updater!");
            return;
        }

        // Handlers are attached before StartUpdate so that progress or a failure raised during the
        // call still reaches the dialog. The USB updater blocks until the flash ends, so it runs off
        // the UI thread (the dialog shows and draws its progress meanwhile) and its events come back
        // to the UI thread, where the dialogs are built.
        _firmwareUpdater.OnProgressChanged += (s, e) => Dispatcher.UIThread.Post(() => ProgressChanged(s, e));
        _firmwareUpdater.OnUpdateCompleted += (s, e) => Dispatcher.UIThread.Post(() => UpdateCompleted(s, e));
        _firmwareUpdater.OnUpdateFailed += (s, e) => Dispatcher.UIThread.Post(() => UpdateFailed(s, e));

        Task.Run(_firmwareUpdater.StartUpdate);

}
    private void ProgressChanged(object sender, FirmwareProgressEventArgs e)
    {
        // ProgressAmount is a fraction: 0.5 gives 50 and "50%". The bar truncates while the text
        // rounds, so 0.996 shows 99 on the bar and 100% in the text.
        ProgressBarValue = (int)(e.ProgressAmount * 100f);
        CurrentStatus = Localiser.Instance["UPD_Progress"] + " " + (e.ProgressAmount  * 100f).ToString("0") + "%";
    }

    private void UpdateCompleted(object sender, FirmwareUpdateEventArgs e)
    {
        ShowIndeterminateProgressBar = true;
        CurrentStatus = Localiser.Instance["UPD_CompleteReseting"];

        // The current dialog is dismissed and replaced with a prompt whose OK button restarts the
        // device.
        WindowManager.DialogManager.DismissDialog();

        IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
            .SetTitle(Localiser.Instance["UPD_Complete"])
            .SetContent(Localiser.Instance["UPD_OkToRestart"])
            .AddActionButton("OK", _ => SendRestart(), true, "Primary")
            .Build();

        WindowManager.DialogManager.TryShowDialog(dialog);
    }

    private void SendRestart()
    {
        IDevice? device = DeviceManager.Instance.CurrentDevice;
        // If no device is current by then, nothing is sent and no success toast appears.
        if (device == null) return;

        device.SendRestart();
        WindowManager.ShowSuccessToast(Localiser.Instance["GENERAL_Success"], Localiser.Instance["UPD_Complete"]);
    }

    private void UpdateFailed(object sender, FirmwareFailedEventArgs e)
    {
        Log.Error(e?.Error, "[UFVM] Update Failed!");
        // A null error still shows the dialog, with the generic message and an empty second line.
        ShowErrorMessage(e?.Error);
    }

    private void ShowErrorMessage(Exception? e)
    {
        WindowManager.DialogManager.DismissDialog();
        WindowManager.ShowErrorMessage(Localiser.Instance["Update_FailedMsg"] + "\n" + e?.Message, Localiser.Instance["Update_Failed"], null);
    }

    private void ShowErrorMessage(string message)
    {
        // Wrapping the text in an exception lets both failure paths use one display format.
        Exception exception = new Exception(message);
        ShowErrorMessage(exception);
    }
}
