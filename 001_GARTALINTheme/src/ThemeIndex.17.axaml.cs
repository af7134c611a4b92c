using Avalonia.Markup.Xaml;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Avalonia.Styling.Styles {
	public ThemeIndex() {
		// Fills this style collection from the matching XAML markup.
		InitializeComponent();
	}
}
