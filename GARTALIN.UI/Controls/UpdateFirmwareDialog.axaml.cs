using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Controls;

namespace GARTALIN.UI.Controls;

public partial class UpdateFirmwareDialog : UserControl
{
    public UpdateFirmwareDialog()
    {
        // Creating the view model starts the update of the current device, so the dialog shows
        // its progress from the first event.
        DataContext = new UpdateFirmwareDialogViewModel();
        InitializeComponent();
    }
}
