/*
 * Assigns a new EQGraphViewModel as data context when none is set, then loads the control's
 * layout.
 */
using Avalonia.Controls;
using GARTALIN.UI.ViewModels.Controls.EQ;

namespace GARTALIN.UI.Controls.EQ;

public partial class EQGraph : UserControl
{
    public EQGraph()
    {
        if(DataContext == null)
        {
            DataContext = new EQGraphViewModel();
        }
        InitializeComponent();
    }
}
