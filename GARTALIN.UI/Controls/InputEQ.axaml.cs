/*
 * Avalonia user control with no logic beyond loading its XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GARTALIN.UI.Controls;

public partial class InputEQ : UserControl
{
	public InputEQ()
	{
		// Builds the XAML content; named child controls exist only afterwards.
		InitializeComponent();
	}
}
