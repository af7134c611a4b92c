/*
 * Backs a debug panel that shows the connected device's serial number, firmware version and
 * manufacture date, and offers buttons that exercise the app's dialogs, toasts, device writes and
 * firmware update. The three display strings are read from DeviceManager.Instance.CurrentDevice
 * once, in the constructor. Each device command looks up the current device again and returns
 * quietly when there is none. Commands that write a displayed value read it back from the device
 * afterwards, so the bound property shows what the device reports and not what was sent. The
 * firmware path runs from StartDeviceUpdate's file picker to DoDeviceUpdate, which stores the file
 * on the device's updater and then opens the update dialog.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Threading;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Controls.Toasts;
using GARTALIN.Core;
using GARTALIN.Core.Devices;
using GARTALIN.Core.Updater;
using GARTALIN.Helpers;
using GARTALIN.UI.Controls;
using GARTALIN.UI.Controls.EQ;
using GARTALIN.UI.Helpers;
using ReactiveUI;
using Serilog;
using System;
using System.Collections.Generic;


namespace GARTALIN.UI.ViewModels.Panels
{
    public class DebugViewModel : ViewModelBase
    {
        public string SerialNumber
        {
            get => _serialNumber;
            // RaiseAndSetIfChanged raises PropertyChanged only when the new value differs from the
            // backing field, so assigning the same serial again does not notify the view.
            set => this.RaiseAndSetIfChanged(ref _serialNumber, value);
        }
        private string _serialNumber = "";

        public string DeviceVersion
        {
            get => _deviceVersion;
            set => this.RaiseAndSetIfChanged(ref _deviceVersion, value);
        }
        private string _deviceVersion = "";

        public string ManuDate
        {
            get => _manuDate;
            set => this.RaiseAndSetIfChanged(ref _manuDate, value);
        }
        private string _manuDate = "";

        public DebugViewModel() : base()
        {
            // With no device the null-conditional chain yields null, so each display property
            // falls back to its placeholder text instead of throwing.
            SerialNumber = DeviceManager.Instance.CurrentDevice?.GetSerialNumber() ?? "No Device";
            // ToString(3) keeps the first three fields of the version, so the panel shows
            // something like 1.4.2 with no fourth field.
            DeviceVersion = DeviceManager.Instance.CurrentDevice?.GetVersion().ToString(3) ?? "No Device";
            // "MMM yyyy" prints the abbreviated month name and the four-digit year, leaving out
            // the day and time.
            ManuDate = DeviceManager.Instance.CurrentDevice?.GetManufactureDate().ToString("MMM yyyy") ?? "Never Manufactured!";
        }

        public void ShowErrorDialog()
        {
            // Only a fatal report reaches the error dialog; lesser ones become toasts.
            ErrorManager.Report("Test error!", ErrorSeverity.Fatal);
        }

        public void ShowNotifyDialog()
        {
            WindowManager.ShowNotifyMessage("Notification Test!", "Notice!");
        }

        public void ShowYesNoDialog()
        {
            WindowManager.ShowYesNoMessage("Do you like eggs?", title: "Question", blurBackground: true);
        }

        public void ShowInputDialog()
        {
            // InputGot is passed as the callback, so the entered text arrives there once the
            // dialog closes.
            WindowManager.ShowInputMessage("Tell me a story", "All about how...", InputGot, "Input Required");
        }

        public void InputGot(string? input)
        {
            // A null input ends here and no toast is shown.
            if (input == null) return;

            // The toast shows the entered text as its content, uses the Information style and can
            // be closed with a click.
            IToast toast = ToastBuilder.Create(WindowManager.ToastManager)
                .SetTitle("Input received!")
                .SetContent(input ?? "")
                .SetCanDismissByClicking(true)
                .SetNotificationType(Avalonia.Controls.Notifications.NotificationType.Information)
                .Build();

            // Building the toast does not display it; it appears only after it is queued on the
            // shared ToastManager.
            WindowManager.ToastManager.Queue(toast);
        }

        public void ShowEQDialog()
        {
            // The factory receives the dialog being built, so EQDialog gets a reference to the
            // dialog that hosts it; clicking outside dismisses it.
            IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
                .SetViewModel(dialog =>
                {
                    return new EQDialog(dialog);
                }).SetCanDissmissWithClick(true).Build();

            WindowManager.DialogManager.TryShowDialog(dialog);
        }

        public void ShowLimiterDialog()
        {
            IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
                .SetViewModel(dialog =>
                {
                    // Built the same way as the EQ dialog: LimiterDialog receives its hosting
                    // dialog and can be dismissed with a click.
                    return new LimiterDialog(dialog);
                }).SetCanDissmissWithClick(true).Build();

            WindowManager.DialogManager.TryShowDialog(dialog);
        }

        public void ShowInfoToast()
        {
            WindowManager.ShowInfoToast("An Info Toast", "This is the content of a toast");
        }

        public void ShowSuccessToast()
        {
            WindowManager.ShowSuccessToast("A Success Toast", "This is a success!");
        }

        public void ShowWarningToast()
        {
            // Unlike the info and success helpers, this toast is built by hand so that it can use
            // the Warning notification type.
            IToast toast = ToastBuilder.Create(WindowManager.ToastManager)
                .SetTitle("A Warning Toast")
                .SetContent("This is the content of the toast.")
                .SetCanDismissByClicking(true)
                .SetNotificationType(Avalonia.Controls.Notifications.NotificationType.Warning)
                .Build();
            WindowManager.ToastManager.Queue(toast);
        }

        public void ShowErrorToast()
        {
            // The report has no severity argument, unlike ShowErrorDialog, which passes Fatal.
            ErrorManager.Report("A toast test error!");
        }

        public void ShowActionToast()
        {
            // Shows an update-style toast with a download icon and two action buttons, styled
            // Subtle and Primary.
            IToast toast = ToastBuilder.Create(WindowManager.ToastManager)
                .SetTitle("Update Available")
                .SetContent("Information, Update v6.9. is available.")
                .AddActionButton("Later", _ => { }, true, "Subtle")
                .AddActionButton("Update", _ => { }, true, "Primary")
                .SetIcon(Material.Icons.MaterialIconKind.Download)
                .Build();
            WindowManager.ToastManager.Queue(toast);
        }

        public void SendRestart()
        {
            var device = DeviceManager.Instance.CurrentDevice;
            if (device == null) return;

            device.SendRestart();
        }

        public void GenerateSerial()
        {
            var device = DeviceManager.Instance.CurrentDevice;
            if (device == null) return;

            // The old serial is read before the write so the message can show both the old and the
            // new value.
            string curSerial = device.GetSerialNumber();

            Guid guid = Guid.NewGuid();
            // The "N" format gives 32 lowercase hex digits with no hyphens, so the new serial is
            // always 32 characters long.
            string newSerial = guid.ToString("N");

            bool success = device.SetSerialNumber(newSerial);

            string message = $"Generating new serial number!" +
                       $"\nOld: {curSerial}\nNew: {newSerial}\nResult: {success} ";

            if (success)
                WindowManager.ShowNotifyMessage(message, "Sucess!");
            else
                WindowManager.ShowErrorMessage(message, "Failed!");

            // The serial is read back from the device instead of using newSerial, so after a
            // failed write the panel still shows the serial the device actually holds.
            SerialNumber = DeviceManager.Instance.CurrentDevice?.GetSerialNumber() ?? "No Device";
        }

        /// <summary>
        /// Builds the name from the first six serial characters in upper case, for example "GARTALIN
        /// 1A2B3C"; a serial shorter than six characters throws.
        /// </summary>
        public void SetNewDeviceName()
        {
            var device = DeviceManager.Instance.CurrentDevice;
            if (device == null) return;

            string curSerial = device.GetSerialNumber();
            string newName = "GARTALIN " + curSerial.Substring(0, 6).ToUpper();

            bool success = device.SetDeviceName(newName);

            if (success)
                WindowManager.ShowNotifyMessage("Name Updated!", "Sucess!");
            else
                WindowManager.ShowErrorMessage("Name Update Failed!", "Failed!");
        }

        public void SetManufactureDate() 
        { 
            var device = DeviceManager.Instance.CurrentDevice;
            if (device == null) return;

            // DateTime.Now is local time; the display below keeps only the month and year.
            DateTime now = DateTime.Now;
            bool success = device.SetManufactureDate(now);

            if (success)
                WindowManager.ShowNotifyMessage("Manufacture Date Updated!", "Sucess!");
            else
                WindowManager.ShowErrorMessage("Manufacture Date Update Failed!", "Failed!");

            // The date is read back from the device, so the panel shows what the device stored
            // even if the write failed.
            ManuDate = DeviceManager.Instance.CurrentDevice?.GetManufactureDate().ToString("MMM yyyy") ?? "Never Manufactured!";
        }

        public void SetManufactureDatePP()
        {
            var device = DeviceManager.Instance.CurrentDevice;
            if (device == null) return;

            // Same as SetManufactureDate, except that a fixed date is written instead of the
            // current time.
            DateTime date = new DateTime(2025, 4, 1);
            bool success = device.SetManufactureDate(date);

            if (success)
                WindowManager.ShowNotifyMessage("Manufacture Date Updated!", "Sucess!");
            else
                WindowManager.ShowErrorMessage("Manufacture Date Update Failed!", "Failed!");

            ManuDate = DeviceManager.Instance.CurrentDevice?.GetManufactureDate().ToString("MMM yyyy") ?? "Never Manufactured!";
        }

        /// <summary>
        /// Called when the user clicks update firmware button
        /// </summary>
        public void StartDeviceUpdate()
        {
            // The picker only offers *.bin files and passes the chosen path, or an empty one, to
            // DoDeviceUpdate.
            WindowManager.ShowOpenFileDialog("Select firmware", new Avalonia.Platform.Storage.FilePickerFileType[]
            {
                new("Firmware File") { Patterns = new[] { "*.bin" }}
            }, DoDeviceUpdate);
        }

        /// <summary>
        /// The file picker hands back an empty path on cancel, and a missing device or updater also
        /// ends this silently with no message.
        /// </summary>
        private void DoDeviceUpdate(string? filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var device = DeviceManager.Instance.CurrentDevice;
            if (device == null)
            {
                return;
            }

            var updater = device.FirmwareUpdater;
            if (updater == null)
            {
                return;
            }

            // The path is stored on the updater before the dialog opens, because
            // UpdateFirmwareDialog is created without arguments.
            updater.SetUpdateFilePath(filePath);

            // Unlike the test dialogs above, this one has click dismissal turned off.
            IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
                .SetViewModel(dialog =>
                {
                    return new UpdateFirmwareDialog();
                })
                .SetCanDissmissWithClick(false)
                .Build();

            WindowManager.DialogManager.TryShowDialog(dialog);
        }

        public void ShowFrontPanelTest()
        {
            IDialog dialog = DialogBuilder.Create(WindowManager.DialogManager)
                .SetViewModel(dialog =>
                {
                    return new FrontPanelTestDialog(dialog);
                })
                .SetCanDissmissWithClick(true)
                .Build();

            WindowManager.DialogManager.TryShowDialog(dialog);
        }

        public void AllowSoftwareUpdate()
        {
            // Delegates entirely to SoftwareVersionChecker.DebugAllowVersionUpdate.
            SoftwareVersionChecker.DebugAllowVersionUpdate();
        }
    }
}
