/*
 * Avalonia user control whose dialog-taking constructor gives it a new FrontPanelTestViewModel as
 * data context and keeps the dialog.
 */
using Avalonia.Controls;

using GARTALIN.Controls.Dialogs;
using GARTALIN.UI.ViewModels.Controls;

namespace GARTALIN.UI.Controls;

public partial class FrontPanelTestDialog : UserControl
{
    private IDialog? _dialog;

    /// <summary>
    /// Leaves the data context and the dialog null.
    /// </summary>
    public FrontPanelTestDialog()
    {
        InitializeComponent();
    }

    public FrontPanelTestDialog(IDialog dialog)
    {
        this.DataContext = new FrontPanelTestViewModel();

        InitializeComponent();

        _dialog = dialog;
    }

}
