/*
 * Code-behind for an Avalonia user control whose constructor only loads its paired markup layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GARTALIN.UI.Controls;

public partial class LimiterCompressor : UserControl
{
    public LimiterCompressor()
    {
        InitializeComponent();
    }
}
