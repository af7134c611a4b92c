/*
 * Avalonia control that creates and binds its own view model.
 */
using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Panels;

namespace GARTALIN.UI;

public partial class ZonePanel : UserControl
{
    public ZonePanel()
    {
        // Assigned before InitializeComponent loads the markup.
        DataContext = new ZonePanelViewModel();
        InitializeComponent();
    }
}
