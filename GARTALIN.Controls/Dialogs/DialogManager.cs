using Avalonia.Threading;

namespace GARTALIN.Controls.Dialogs;

/// <summary>
/// Shows one dialog at a time; a DialogHost bound to it presents the active dialog.
/// </summary>
public class DialogManager : IDialogManager
{
    public IDialog? ActiveDialog { get; private set; }

    public event EventHandler? ActiveDialogChanged;

    /// <summary>
    /// Shows the dialog unless another one is open, in which case nothing is shown and false is
    /// returned: callers dismiss the open dialog first to replace it.
    /// </summary>
    public bool TryShowDialog(IDialog dialog)
    {
        if (ActiveDialog != null)
        {
            return false;
        }

        SetActiveDialog(dialog);
        return true;
    }

    public void DismissDialog()
    {
        // Device events call this from other threads; the host it drives lives on the UI thread.
        if (!Dispatcher.UIThread.CheckAccess())
        {
            Dispatcher.UIThread.Post(DismissDialog);
            return;
        }

        if (ActiveDialog != null)
        {
            SetActiveDialog(null);
        }
    }

    internal void Dismiss(IDialog dialog)
    {
        if (ActiveDialog == dialog)
        {
            DismissDialog();
        }
    }

    private void SetActiveDialog(IDialog? dialog)
    {
        ActiveDialog = dialog;
        ActiveDialogChanged?.Invoke(this, EventArgs.Empty);
    }
}
