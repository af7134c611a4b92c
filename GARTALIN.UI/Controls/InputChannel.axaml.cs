/*
 * Avalonia user control whose constructor loads its XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GARTALIN.UI.Controls;

public partial class InputChannel : UserControl
{
    public InputChannel()
    {
        InitializeComponent();
    }
}
