/*
 * Avalonia user control whose constructor only loads the layout from its paired AXAML markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace GARTALIN.UI.Controls;

public partial class OutputChannel : UserControl
{
    public OutputChannel()
    {
        InitializeComponent();
    }
}
