/*
 * Avalonia control that builds its own MenuViewModel as data context and calls its WindowLoaded
 * once Loaded fires.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GARTALIN.UI.ViewModels;

namespace GARTALIN.UI.Views;

public partial class MenuView : UserControl
{
    public MenuView()
    {
        DataContext = new MenuViewModel();
        InitializeComponent();

        Loaded += MenuViewLoaded;
    }

    /// <summary>
    /// Reaches the view model through DataContext rather than a stored field.
    /// </summary>
    private void MenuViewLoaded(object? sender, RoutedEventArgs e)
    {
        (DataContext as MenuViewModel).WindowLoaded();
    }
}
