using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;

namespace GARTALIN.Controls.Dialogs;

/// <summary>
/// A dialog built by DialogBuilder: a title, content and action buttons, or only a view-model
/// view when IsViewModelOnly is set.
/// </summary>
public class Dialog : ContentControl, IDialog
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<Dialog, string?>(nameof(Title));

    public static readonly DirectProperty<Dialog, AvaloniaList<Button>> ActionButtonsProperty =
        AvaloniaProperty.RegisterDirect<Dialog, AvaloniaList<Button>>(nameof(ActionButtons), o => o.ActionButtons);

    public static readonly StyledProperty<bool> IsViewModelOnlyProperty =
        AvaloniaProperty.Register<Dialog, bool>(nameof(IsViewModelOnly));

    public static readonly StyledProperty<object?> ViewModelProperty =
        AvaloniaProperty.Register<Dialog, object?>(nameof(ViewModel));

    private readonly DialogManager _manager;

    public Dialog(DialogManager manager)
    {
        _manager = manager;
    }

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public AvaloniaList<Button> ActionButtons { get; } = new();

    public bool IsViewModelOnly
    {
        get => GetValue(IsViewModelOnlyProperty);
        set => SetValue(IsViewModelOnlyProperty, value);
    }

    public object? ViewModel
    {
        get => GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    /// <summary>
    /// Whether a click outside the dialog, on the host's backdrop, dismisses it.
    /// </summary>
    public bool CanDismissWithClick { get; set; }

    public void Dismiss() => _manager.Dismiss(this);
}
