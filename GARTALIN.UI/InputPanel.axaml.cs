/*
 * User control that gives itself a new InputPanelViewModel as data context, then loads its markup.
 */
using Avalonia.Controls;

using GARTALIN.UI.ViewModels.Panels;

namespace GARTALIN.UI;
public partial class InputPanel : UserControl
{
	public InputPanel()
	{
		DataContext = new InputPanelViewModel();

		InitializeComponent();
	}
}
