using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using GARTALIN.Controls.Dialogs;

namespace GARTALIN.Controls.Tests;

/// <summary>
/// Dialog manager and host behaviour, driven by raised events rather than real input where
/// possible.
/// </summary>
public class DialogTests
{
    /// <summary>
    /// Raises Click directly, so only the button's click handling runs, with no pointer input.
    /// </summary>
    private static void Click(Button button) => button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    [AvaloniaFact]
    public void Built_dialog_is_shown_alone_and_its_button_dismisses_it_before_running_the_action()
    {
        var manager = new DialogManager();
        // Built on the same manager but not shown yet, so the button's action can try to show it.
        var next = DialogBuilder.Create(manager).SetTitle("Next").Build();
        var nextShown = false;
        var dialog = (Dialog)DialogBuilder.Create(manager)
            .SetTitle("Question")
            .SetContent("Go on?")
            .AddActionButton("YES", _ => nextShown = manager.TryShowDialog(next), true, "Primary")
            .SetCanDissmissWithClick(true)
            .Build();

        Assert.True(manager.TryShowDialog(dialog));
        Assert.Same(dialog, manager.ActiveDialog);
        // One dialog at a time: a second one is refused while the first is open.
        Assert.False(manager.TryShowDialog(next));
        Assert.Same(dialog, manager.ActiveDialog);

        // The button closes its dialog first, so the action can show the next one.
        Click(dialog.ActionButtons[0]);
        // This only succeeds if the first dialog was dismissed before the action ran; otherwise
        // TryShowDialog refuses the second dialog.
        Assert.True(nextShown);
        Assert.Same(next, manager.ActiveDialog);
    }

    [AvaloniaFact]
    public void Host_shows_the_active_dialog_and_a_click_outside_dismisses_it_when_allowed()
    {
        var manager = new DialogManager();
        var host = new DialogHost { Manager = manager };
        var window = new Window { Width = 400, Height = 300, Content = host };
        window.Show();

        // Content comes only from the view-model factory with no title, which is what
        // IsViewModelOnly reports below.
        var fixedDialog = DialogBuilder.Create(manager).SetViewModel(d => new TextBlock { Text = "view" }).SetCanDissmissWithClick(false).Build();
        manager.TryShowDialog(fixedDialog);
        Assert.Same(fixedDialog, host.ActiveDialog);
        Assert.True(host.IsDialogOpen);
        Assert.True(((Dialog)fixedDialog).IsViewModelOnly);
        // A press at (5, 5) falls on the host outside the dialog. With click dismissal off, the
        // dialog stays.
        window.MouseDown(new Point(5, 5), MouseButton.Left);
        Assert.Same(fixedDialog, manager.ActiveDialog);

        // The fixed dialog must be dismissed first, since a second dialog is refused while one is
        // open.
        manager.DismissDialog();
        var dialog = DialogBuilder.Create(manager).SetTitle("Note").SetCanDissmissWithClick(true).Build();
        manager.TryShowDialog(dialog);
        window.MouseDown(new Point(5, 5), MouseButton.Left);
        Assert.Null(manager.ActiveDialog);
        Assert.False(host.IsDialogOpen);
    }
}
