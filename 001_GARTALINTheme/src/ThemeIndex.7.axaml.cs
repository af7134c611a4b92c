using Avalonia.Controls;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;

namespace GARTALIN.Theme;

/// <summary>
/// Empty body: the styles, resources and control themes come from ThemeIndex.axaml.
/// </summary>
public class ThemeIndex : Styles
{
}
