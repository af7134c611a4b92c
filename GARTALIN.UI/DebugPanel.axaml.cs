/*
 * Avalonia user control that creates its own DebugViewModel as DataContext before loading markup.
 */
using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Panels;

namespace GARTALIN.UI;

public partial class DebugPanel : UserControl
{
    public DebugPanel()
    {
        DataContext = new DebugViewModel();
        InitializeComponent();
    }
}
