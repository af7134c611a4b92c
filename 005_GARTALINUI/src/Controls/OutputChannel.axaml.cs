using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using GARTALIN.Core.AudioEngine;
using GARTALIN.Core.Configuration.Models;

namespace GARTALIN.UI.Controls;

public partial class OutputChannel : UserControl
{
    public OutputChannel()
    {
        // Loads the XAML layout, whose bindings expect an OutputChannelViewModel DataContext.
        InitializeComponent();
    }
}
