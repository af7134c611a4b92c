/*
 * Builds the EQ dialog view by setting its view model as DataContext before loading the markup,
 * and asks the optional parent IDialog to dismiss when close is clicked.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GARTALIN.Controls.Dialogs;
using GARTALIN.UI.ViewModels.Controls.EQ;

namespace GARTALIN.UI.Controls.EQ;

public partial class EQDialog : UserControl
{

	/// <summary>
	/// Stays null after the parameterless constructor, so the close button then does nothing.
	/// </summary>
	private IDialog? _parent = null;

	public EQDialog()
	{
		DataContext = new EQDialogViewModel();
		InitializeComponent();
	}

	public EQDialog(IDialog parent)
	{
		DataContext = new EQDialogViewModel();
		InitializeComponent();

		_parent = parent;
	}

	/// <summary>
	/// Uses the caller's view model instead of creating a fresh one.
	/// </summary>
	public EQDialog(IDialog parent, EQDialogViewModel viewModel)
	{
		DataContext = viewModel;
		InitializeComponent();

		_parent = parent;
	}

	private void OnCloseClick(object? sender, RoutedEventArgs e)
	{
		_parent?.Dismiss();
	}

}
