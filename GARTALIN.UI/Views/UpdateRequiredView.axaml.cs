/*
 * Code-behind for an Avalonia control that creates its own view model and starts it once loaded.
 */
using Avalonia.Controls;
using GARTALIN.UI.ViewModels;

namespace GARTALIN.UI.Views;

public partial class UpdateRequiredView : UserControl
{
    public UpdateRequiredView()
    {
        this.DataContext = new UpdateRequiredViewModel();
        InitializeComponent();
        // Start waits for Loaded, so it runs only after the control joins the visual tree.
        this.Loaded += WindowLoaded;
    }
    private void WindowLoaded(object sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        (this.DataContext as UpdateRequiredViewModel).Start();
    }
}
