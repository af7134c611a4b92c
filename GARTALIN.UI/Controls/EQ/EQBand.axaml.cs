/*
 * Avalonia user control whose content and layout come from its paired markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace GARTALIN.UI.Controls.EQ;

public partial class EQBand : UserControl
{
    public EQBand()
    {
        // Builds the control's visual tree from that markup.
        InitializeComponent();
    }
}
