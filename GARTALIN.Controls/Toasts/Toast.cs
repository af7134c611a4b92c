using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Material.Icons;

namespace GARTALIN.Controls.Toasts;

/// <summary>
/// A notification card built by ToastBuilder: an icon, a title, the content and action buttons.
/// </summary>
public class Toast : ContentControl, IToast
{
    public static readonly StyledProperty<object?> TitleProperty =
        AvaloniaProperty.Register<Toast, object?>(nameof(Title));

    public static readonly StyledProperty<MaterialIconKind> IconKindProperty =
        AvaloniaProperty.Register<Toast, MaterialIconKind>(nameof(IconKind));

    public static readonly DirectProperty<Toast, AvaloniaList<Button>> ActionButtonsProperty =
        AvaloniaProperty.RegisterDirect<Toast, AvaloniaList<Button>>(nameof(ActionButtons), o => o.ActionButtons);

    private readonly ToastManager _manager;

    public Toast(ToastManager manager)
    {
        _manager = manager;
    }

    public object? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public MaterialIconKind IconKind
    {
        get => GetValue(IconKindProperty);
        set => SetValue(IconKindProperty, value);
    }

    public AvaloniaList<Button> ActionButtons { get; } = new();

    public TimeSpan? DismissDelay { get; set; }

    public bool CanDismissByClicking { get; set; }

    public void Dismiss() => _manager.Dismiss(this);

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        if (CanDismissByClicking)
        {
            Dismiss();
            e.Handled = true;
        }
    }
}
