/*
 * Avalonia user control whose constructor only loads its XAML-defined layout.
 */
using Avalonia.Controls;

namespace GARTALIN.UI.Controls;

public partial class InputGain : UserControl
{
    public InputGain()
    {
        this.InitializeComponent();
    }
}
