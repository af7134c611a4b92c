using Avalonia.Controls;
using Avalonia.Interactivity;
using GARTALIN.UI.ViewModels.Controls;
using Avalonia.LogicalTree;
using Avalonia.Input;
using Avalonia.VisualTree;
using Avalonia;

namespace GARTALIN.UI.Controls;

public partial class DeviceName : UserControl
{
    // Field to track if global handler is attached
    private bool _isListeningForGlobalClicks;
    private StackPanel? _editPanel;

    private TextBox? _inputBox;

    private DeviceNameViewModel _viewModel;

    public DeviceName()
    {
        // The control creates and owns its view model; replacing DataContext later leaves
        // _viewModel pointing at this instance while OnPointerPressed reads the new one.
        _viewModel = new DeviceNameViewModel();
        DataContext = _viewModel;
        InitializeComponent();

        PointerPressed += OnPointerPressed;
        // Use the attached event for when this control joins the logical tree
        this.AttachedToLogicalTree += ControlAttachedToLogicalTree;
        this.DetachedFromLogicalTree += ControlDetachedFromLogicalTree;
    }

    private void ControlAttachedToLogicalTree(object? sender, LogicalTreeAttachmentEventArgs e)
    {
        // Named parts are looked up only once attached, and stay null if missing; the null checks
        // below depend on that.
        _editPanel = this.FindControl<StackPanel>("EditStackPanel");
        _inputBox = this.FindControl<TextBox>("NameTextBox");
        _viewModel.PropertyChanged += _viewModel_PropertyChanged;
    }

    private void ControlDetachedFromLogicalTree(object? sender, LogicalTreeAttachmentEventArgs e)
    {
        RemoveGlobalClickHandler();
        // Reattaching subscribes again, so focus and the global click handler follow ShowInputBox.
        _viewModel.PropertyChanged -= _viewModel_PropertyChanged;
    }

    private void _viewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "ShowInputBox")
        {
            if (_viewModel.ShowInputBox)
            {
                SetupGlobalClickHandler();
                _inputBox?.Focus();
                _inputBox?.SelectAll();
            }
            else
            {
                RemoveGlobalClickHandler();
            }
        }
    }
    
    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (DataContext is DeviceNameViewModel vm)
        {
            // Repeated presses while editing must not restart the edit and reset the typed text
            // state.
            if (!vm.ShowInputBox)
                vm.OnShowInputBox();

        }
            
            
    }

    private void SetupGlobalClickHandler()
    {
        // Add a global pointer pressed handler if not already attached
        if (!_isListeningForGlobalClicks)
        {
            // Get the top-level control
            var topLevel = TopLevel.GetTopLevel(this);
            if (topLevel is not null)
            {
                // Tunnel routing lets the top level see every press before any child can mark it
                // handled, so clicks on buttons outside the edit panel still cancel the edit.
                topLevel.AddHandler(InputElement.PointerPressedEvent, OnGlobalPointerPressed, 
                    RoutingStrategies.Tunnel);
                // The flag is set only when a top level was found, so a detached control never
                // records a handler it did not add.
                _isListeningForGlobalClicks = true;
            }
        }
    }

    private void OnGlobalPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var clickedElement = e.Source as Visual;

        // Check if the clicked element is part of this control
        if (_editPanel is not null && !IsPartOf(clickedElement, _editPanel))
        {
            _viewModel.CancelNameChange();
        }
    }

    // Helper method to check if an element is part of this control's visual tree
    private bool IsPartOf(Visual? clickedElement, Visual container)
    {
        
        while (clickedElement != null)
        {
            if (clickedElement == container)
                return true;
    
            clickedElement = clickedElement.GetVisualParent();
        }
        return false;
    }

    private void RemoveGlobalClickHandler()
    {
        if (_isListeningForGlobalClicks)
        {
            // Remove the global handler
            var topLevel = TopLevel.GetTopLevel(this);
            if (topLevel is not null)
            {
                topLevel.RemoveHandler(InputElement.PointerPressedEvent, OnGlobalPointerPressed);
                _isListeningForGlobalClicks = false;
            }
        }
    }
    
}
