/*
 * Wires the start screen's controls to a StartViewModel it creates itself, passing connect clicks
 * and list selections to that view model while the demo button goes straight to the shared
 * DeviceManager.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using GARTALIN.UI.ViewModels;
using GARTALIN.Core;

namespace GARTALIN.UI.Views;

public partial class StartView : UserControl
{
    public StartView()
    {
        DataContext = new StartViewModel();
        InitializeComponent();
    }
    
    private void HandleDemoButton(object sender, RoutedEventArgs e)
    {
        DeviceManager.Instance.ConnectDemoDevice();
    }

    private void HandleConnectToDevice(object sender, RoutedEventArgs e)
    {
        // Does nothing if DataContext has been replaced by something other than a StartViewModel.
        if (DataContext is StartViewModel viewModel)
            viewModel.ConnectToDevice();
    }

    private void DeviceSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (DataContext is StartViewModel viewModel)
        {
            if (sender is ListBox listbox)
            {
                // SelectedIndex is -1 when the selection is cleared, and that value is passed on
                // unchanged.
                viewModel.DeviceSelectionChanged(listbox.SelectedIndex);
            }
        }
    }
}
