/*
 * Dialog content whose close handler asks the owning dialog to dismiss it, optionally binding a
 * compressor/limiter view model as its data context.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GARTALIN.Controls.Dialogs;
using GARTALIN.UI.ViewModels.Controls;

namespace GARTALIN.UI.Controls;

public partial class LimiterDialog : UserControl
{
    private IDialog _parent;
    
    public LimiterDialog()
    {
        InitializeComponent();
    }
    
    public LimiterDialog(IDialog parent)
    {
        _parent = parent;
        InitializeComponent();
    }
    
    public LimiterDialog(IDialog parent, CompressorLimiterViewModel viewModel)
    {
        DataContext = viewModel;
        _parent = parent;
        InitializeComponent();
    }

    private void OnCloseClick(object? sender, RoutedEventArgs e)
    {
        // With the parameterless constructor no parent is set, so closing does nothing.
        _parent?.Dismiss();
    }
}
