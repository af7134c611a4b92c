/*
 * Runs the flow for a required firmware update as a state machine: assigning CurrentState
 * immediately calls ProcessState, so every assignment both records a state and acts on it. Start
 * captures the current device, listens for disconnects and enters the checking state. From there
 * the flow either asks the user to install a local firmware, asks whether to download a remote
 * one, or reports that none exists. Once a download succeeds or local firmware is accepted,
 * StartUpdater points the device's updater at the firmware file and opens a dialog that cannot be
 * dismissed by clicking. Failure, refusal or a disconnect ends in ReturnToHomeScreen, which closes
 * the dialog and disconnects the device.
 */
using Avalonia;
using Avalonia.Controls;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Updater;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Helpers;
using GARTALIN.Updater;
using ReactiveUI;
using Serilog;
using System;
using System.IO;

namespace GARTALIN.UI.ViewModels;

internal class UpdateRequiredViewModel : ViewModelBase
{
    public enum UpdateState
    {
        Initial,
        CheckingFirmwareAvailable,
        LocalFirmwareAvailable,
        RemoteFirmwareAvailable,
        NoFirmwareAvailable,
        DoesNotWantToDownload,
        StartDownloadFirmware,
        DownloadingFirmware,
        DownloadFailed,
        DownloadSuccess,
        StartUpdate,
        UpdateFailed,
        DeviceDisconnected
    }

    /// <summary>
    /// Set in Start and read by StartUpdater to reach the device's firmware updater.
    /// </summary>
    private IDevice? _device;
    public UpdateState CurrentState
    {
        get => _currentState;
        // There is no equality check, so assigning a state runs its handler even if it is already
        // current. Assignments made inside ProcessState nest: in DownloadSuccess, setting
        // StartUpdate runs StartUpdater before the DownloadSuccess case returns.
        private set
        {
            _currentState = value;
            ProcessState();
        }
    }
    private UpdateState _currentState;
    /// <summary>
    /// The title is looked up once, at construction, and reused for every message in the flow.
    /// </summary>
    private string _title = Localiser.Instance["UPDR_UpdateRequireTitle"];
    /// <summary>
    /// Holds LastestAvailableVersion, which both HaveLocalRequiredFirmware and StartUpdater read.
    /// </summary>
    private FirmwareManager _fm;

    public UpdateRequiredViewModel() : base()
    {
        _fm = new FirmwareManager();
    }

    public void Start()
    {
        _device = DeviceManager.Instance.CurrentDevice;
        // Without a device the error is reported, no handler is attached and the state stays at
        // Initial.
        if (_device == null)
        {
            ErrorManager.Report("Update required but the device is empty!");
            return;
        }

        // The handler is attached before the first state change, so a disconnect during the
        // firmware check is caught.
        DeviceManager.Instance.OnConnectionChanged += OnDeviceDisconnected;
        CurrentState = UpdateState.CheckingFirmwareAvailable;
    }

    private void OnDeviceDisconnected(bool connected, IDevice? device)
    {
        if (!connected)
        {
            // The handler is removed before ReturnToHomeScreen, so the disconnect it requests is
            // not handled here a second time; events with connected set to true are ignored.
            DeviceManager.Instance.OnConnectionChanged -= OnDeviceDisconnected;
            ReturnToHomeScreen();
        }
    }

    /// <summary>
    /// Initial and StartUpdate's dialog leave the flow waiting, since they set no follow-up state.
    /// </summary>
    public void ProcessState()
    {
        switch (CurrentState)
        {
            case UpdateState.CheckingFirmwareAvailable:
                CheckFirmwareAvailable();
                break;
            case UpdateState.LocalFirmwareAvailable:
                // Local firmware needs no download, so a yes jumps straight to StartUpdate and a
                // no leaves the flow.
                WindowManager.ShowYesNoMessage(
                    Localiser.Instance["UPDR_FirmwareAvailableToDownload"],
                    delegate (bool yes)
                    {
                        if (yes)
                        {
                            CurrentState = UpdateState.StartUpdate;
                        }
                        else
                        {
                            ReturnToHomeScreen();
                        }
                    },
                    _title, false);
                break;
            case UpdateState.RemoteFirmwareAvailable:
                // DownloadCheck receives the answer and moves to StartDownloadFirmware or
                // DoesNotWantToDownload.
                WindowManager.ShowYesNoMessage(Localiser.Instance["UPDR_FirmwareAvailableToDownload"], DownloadCheck, _title, false);
                break;
            case UpdateState.NoFirmwareAvailable:
                // ReturnToHomeScreen is passed as the message's callback, so the flow leaves after
                // the error is shown.
                WindowManager.ShowErrorMessage(Localiser.Instance["UPDR_NoFirmwareAvailable"], _title, ReturnToHomeScreen);
                break;
            case UpdateState.DoesNotWantToDownload:
                WindowManager.ShowErrorMessage(Localiser.Instance["UPDR_DoesNotWantToDownload"], _title, ReturnToHomeScreen);
                break;
            case UpdateState.StartDownloadFirmware:
                StartFirmwareDownload();
                break;
            case UpdateState.DownloadingFirmware:
                // This state only shows a toast; the next state is set by the download callback in
                // StartFirmwareDownload.
                WindowManager.ShowInfoToast(Localiser.Instance["UPD_DownloadingFW"], Localiser.Instance["UPD_Wait"]);
                break;
            case UpdateState.DownloadFailed:
                // The toast is queued and the flow leaves at once, without waiting for the user.
                WindowManager.ShowErrorToast(Localiser.Instance["UPD_DownloadFailed"], Localiser.Instance["UPD_FirmwareDownloadFailed"]);
                ReturnToHomeScreen();
                break;
            case UpdateState.DownloadSuccess:
                WindowManager.ShowInfoToast(Localiser.Instance["UPD_DownloadSuccess"], Localiser.Instance["UPD_FirmwareDownloadSuccess"]);
                CurrentState = UpdateState.StartUpdate;
                break;
            case UpdateState.StartUpdate:
                StartUpdater();
                break;
            case UpdateState.UpdateFailed:
                ReturnToHomeScreen();
                break;
        }
    }

    private void StartUpdater()
    {
        // With no known firmware version there is no file name to build, so the update fails
        // straight away.
        if (_fm.LastestAvailableVersion == null)
        {
            CurrentState = UpdateState.UpdateFailed;
            return;
        }

        var updater = _device?.FirmwareUpdater;
        if (updater == null)
        {
            CurrentState = UpdateState.UpdateFailed;
            return;
        }

        // The firmware file is expected in the system firmware folder under the latest version's
        // LocalFileName.
        updater.SetUpdateFilePath(Path.Combine(Constants.FILE_LOCATION_SYSTEM_FIRMWARE, _fm.LastestAvailableVersion.LocalFileName));
        // A new handler is attached on every call and never detached, so repeated updates on the
        // same updater stack handlers.
        // The update runs off the UI thread (UpdateFirmwareDialogViewModel); the state machine
        // shows dialogs, so it continues on the UI thread.
        updater.OnUpdateFailed += (object? _, FirmwareFailedEventArgs e) =>
        {
            Avalonia.Threading.Dispatcher.UIThread.Post(() => CurrentState = UpdateState.UpdateFailed);
        };
        // Click dismissal is turned off, so the dialog stays open while the update runs.
        IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
            .SetViewModel(dialog =>
            {
                return new UpdateFirmwareDialog();
            })
            .SetCanDissmissWithClick(false)
            .Build();

        WindowManager.DialogManager.TryShowDialog(dialog);
    }

    /// <summary>
    /// Called from ProcessState; the remote check is awaited, so the state after it is set when the
    /// check completes, resuming on the caller's synchronization context.
    /// </summary>
    public async void CheckFirmwareAvailable()
    {
        // Local firmware takes priority, and no remote check is made when it qualifies.
        if (HaveLocalRequiredFirmware())
        {
            CurrentState = UpdateState.LocalFirmwareAvailable;
            return;
        }

        if (await _fm.HasRemoteFirmware())
        {
            CurrentState = UpdateState.RemoteFirmwareAvailable;
        }
        else
        {
            CurrentState = UpdateState.NoFirmwareAvailable;
        }
    }

    /// <summary>
    /// Checks if we have a local, compatible firmware to update with.
    /// </summary>
    public bool HaveLocalRequiredFirmware()
    {
        // All three conditions must hold; for example, a local file below the minimum version
        // returns false, and CheckFirmwareAvailable then tries the remote source.
        return _fm.HasLocalFirmware && _fm.LastestAvailableVersion != null && _fm.LastestAvailableVersion.Version >= Common.MZ140DX_MINIMUM_FIRMWARE_VERSION;
    }

    private void StartFirmwareDownload()
    {
        // DownloadingFirmware is set before the download starts, so its toast appears first;
        // GetOnlineUpdate's callback then sets DownloadSuccess or DownloadFailed.
        CurrentState = UpdateState.DownloadingFirmware;
        _fm.GetOnlineUpdate(success =>
        {
            if (success)
            {
                CurrentState = UpdateState.DownloadSuccess;
            }
            else
            {
                CurrentState = UpdateState.DownloadFailed;
            }
        });
    }

    public void ShowUpdateMessage()
    {
        // No callback is passed, so the user's answer does not change the state.
        WindowManager.ShowYesNoMessage(Localiser.Instance["UPD_Required"], title: _title, blurBackground: false);
    }

    public void DownloadCheck(bool wantsToDownload)
    {
        // A yes starts the download and a no leads to a message that ends the flow.
        if (wantsToDownload)
        {
            Log.Information($"Starting download process");
            CurrentState = UpdateState.StartDownloadFirmware;
        }
        else
        {
            CurrentState = UpdateState.DoesNotWantToDownload;
        }
    }

    private void ReturnToHomeScreen()
    {
        // The open dialog is dismissed first, then the device is disconnected.
        WindowManager.DialogManager.DismissDialog();
        DeviceManager.Instance.TryDeviceDisconnect();
    }
}
