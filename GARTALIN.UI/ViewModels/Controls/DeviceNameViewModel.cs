/*
 * Holds the name shown for the current device and an edit box for changing it. OnShowInputBox
 * seeds the input with the shown name, SubmitNameChange writes the input to the device, re-reads
 * the name and reports the outcome by toast or error, and CancelNameChange discards the edit and
 * closes the box.
 */
using GARTALIN.Controls.Toasts;
using GARTALIN.UI.Helpers;
using ReactiveUI;

namespace GARTALIN.UI.ViewModels.Controls
{
    public class DeviceNameViewModel : ViewModelBase
    {

        public string DeviceName { get => _deviceName; set => this.RaiseAndSetIfChanged(ref _deviceName, value); }
        public string DeviceNameInput { get => _deviceNameInput; set => this.RaiseAndSetIfChanged(ref _deviceNameInput, value); }
        public bool ShowInputBox { get => _showInputBox; set => this.RaiseAndSetIfChanged(ref _showInputBox, value); }

        private string _deviceName = "";
        private string _deviceNameInput = "";
        private bool _showInputBox = false;

        public DeviceNameViewModel() 
        {
            // With no current device the shown name falls back to "No Device".
            DeviceName = Core.DeviceManager.Instance.CurrentDevice?.GetDeviceName() ?? "No Device";
        }

        public void OnShowInputBox()
        {
            // Returns while the box is already open, so a second call does not overwrite text
            // being typed.
            if (ShowInputBox) return;
            DeviceNameInput = DeviceName;
            ShowInputBox = true;
        }

        public void SubmitNameChange()
        {
            ShowInputBox = false;
            bool success = Core.DeviceManager.Instance.CurrentDevice?.SetDeviceName(DeviceNameInput) ?? false;
            // The name is re-read from the device rather than copied from the input, so the
            // display shows what the device reports even after a failed write.
            DeviceName = Core.DeviceManager.Instance.CurrentDevice?.GetDeviceName() ?? "No Device";
            ToastBuilder.Create(WindowManager.ToastManager);

            if (success)
                WindowManager.ShowSuccessToast(Localisation.Localiser.Instance["GENERAL_Success"],Localisation.Localiser.Instance["DN_NameChange"] + DeviceNameInput);
            else
                GARTALIN.Helpers.ErrorManager.Report(Localisation.Localiser.Instance["DN_NameChangeFailed"]);
        }

        internal void CancelNameChange()
        {
            if (ShowInputBox)
            {
                ShowInputBox = false;
                DeviceNameInput = DeviceName;
            }
        }
    }
}
