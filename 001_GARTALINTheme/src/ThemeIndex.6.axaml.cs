using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Avalonia.Styling.Styles
{
    public ThemeIndex()
    {
        // Loads the XAML; without it BodyToggleTemplate is never defined.
        InitializeComponent();
    }
}
