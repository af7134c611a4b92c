/*
 * Code-behind for an Avalonia user control whose layout comes from markup.
 */
using Avalonia.Controls;

namespace GARTALIN.UI.Controls;

public partial class PhaseDelay : UserControl
{
    public PhaseDelay()
    {
        // Builds the markup-defined content; without this the control shows nothing.
        InitializeComponent();
    }
}
