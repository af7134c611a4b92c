using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace GARTALIN.Theme
{
    public class ThemeIndex : Styles
    {
        public ThemeIndex()
        {
            // Fills these styles from the XAML whose x:Class names this type.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
