using Avalonia.Controls;
using Avalonia.Controls.Notifications;
using Material.Icons;

namespace GARTALIN.Controls.Toasts;

public class ToastBuilder
{
    private readonly Toast _toast;
    private NotificationType _notificationType = NotificationType.Information;
    private MaterialIconKind? _icon;

    private ToastBuilder(ToastManager manager)
    {
        _toast = new Toast(manager);
    }

    public static ToastBuilder Create(ToastManager manager) => new(manager);

    public ToastBuilder SetTitle(string title)
    {
        _toast.Title = title;
        return this;
    }

    public ToastBuilder SetContent(string content)
    {
        _toast.Content = content;
        return this;
    }

    public ToastBuilder AddDismissDelay(TimeSpan delay)
    {
        _toast.DismissDelay = delay;
        return this;
    }

    public ToastBuilder SetCanDismissByClicking(bool canDismiss)
    {
        _toast.CanDismissByClicking = canDismiss;
        return this;
    }

    /// <summary>
    /// Picks the icon for the kind of message, unless SetIcon chooses one.
    /// </summary>
    public ToastBuilder SetNotificationType(NotificationType notificationType)
    {
        _notificationType = notificationType;
        return this;
    }

    /// <summary>
    /// Adds a button with the given style class. A dismissing button removes the toast before it
    /// runs the action.
    /// </summary>
    public ToastBuilder AddActionButton(string text, Action<IToast>? onClick, bool dismissOnClick, string cssClass)
    {
        var button = new Button { Content = text };
        if (!string.IsNullOrEmpty(cssClass))
        {
            button.Classes.Add(cssClass);
        }

        button.Click += (_, _) =>
        {
            if (dismissOnClick)
            {
                _toast.Dismiss();
            }

            onClick?.Invoke(_toast);
        };
        _toast.ActionButtons.Add(button);
        return this;
    }

    public ToastBuilder SetIcon(MaterialIconKind icon)
    {
        _icon = icon;
        return this;
    }

    public IToast Build()
    {
        _toast.IconKind = _icon ?? _notificationType switch
        {
            NotificationType.Success => MaterialIconKind.CheckCircle,
            NotificationType.Warning => MaterialIconKind.Alert,
            NotificationType.Error => MaterialIconKind.AlertCircle,
            _ => MaterialIconKind.Information,
        };
        return _toast;
    }
}
