/*
 * Checks two ways a queued toast leaves its manager's list. In one, its dismiss delay runs out. In
 * the other, an action button click runs that button's callback with the toast. The delay case
 * needs Avalonia's dispatcher to run timers, so it pumps a frame until a one-shot timer stops it.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using GARTALIN.Controls.Toasts;

namespace GARTALIN.Controls.Tests;

public class ToastTests
{
    [AvaloniaFact]
    public void Queued_toast_with_a_delay_is_removed_after_it()
    {
        var manager = new ToastManager();
        var toast = ToastBuilder.Create(manager).SetTitle("Saved").SetContent("Done").AddDismissDelay(TimeSpan.FromMilliseconds(50)).Build();
        manager.Queue(toast);
        Assert.Contains(toast, manager.Toasts);

        // The frame keeps running dispatcher work, the 50 ms dismiss timer included, until the 300
        // ms timer clears Continue. Without this pump the removal would never fire before the
        // assert.
        var frame = new DispatcherFrame();
        DispatcherTimer.RunOnce(() => frame.Continue = false, TimeSpan.FromMilliseconds(300));
        Dispatcher.UIThread.PushFrame(frame);

        Assert.Empty(manager.Toasts);
    }

    [AvaloniaFact]
    public void Action_toast_button_runs_its_action_and_removes_the_toast()
    {
        var manager = new ToastManager();
        IToast? clicked = null;
        var toast = (Toast)ToastBuilder.Create(manager)
            .SetTitle("Update")
            .AddActionButton("Later", null, true, "Subtle")
            .AddActionButton("Download", t => clicked = t, true, "Primary")
            .SetCanDismissByClicking(false)
            .Build();
        manager.Queue(toast);

        // The click is raised as a routed Click event directly on the button, with no window
        // shown. Only the second button carries an action, so clicked being set shows which one
        // ran.
        toast.ActionButtons[1].RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        Assert.Same(toast, clicked);
        Assert.Empty(manager.Toasts);
    }
}
