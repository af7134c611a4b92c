using Avalonia.Collections;
using Avalonia.Threading;

namespace GARTALIN.Controls.Toasts;

public class ToastManager : IToastManager
{
    private readonly AvaloniaList<IToast> _toasts = new();

    public IAvaloniaReadOnlyList<IToast> Toasts => _toasts;

    /// <summary>
    /// Shows the toast and, if it has a dismiss delay, removes it once the delay has passed.
    /// </summary>
    public void Queue(IToast toast)
    {
        _toasts.Add(toast);
        if (toast.DismissDelay is { } delay)
        {
            DispatcherTimer.RunOnce(() => Dismiss(toast), delay);
        }
    }

    public void Dismiss(IToast toast) => _toasts.Remove(toast);

    public void DismissAll()
    {
        // Device events call this from other threads; the host showing the list lives on the UI thread.
        if (!Dispatcher.UIThread.CheckAccess())
        {
            Dispatcher.UIThread.Post(DismissAll);
            return;
        }

        _toasts.Clear();
    }
}
