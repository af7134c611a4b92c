namespace GARTALIN.Controls.Dialogs;

public interface IDialogManager
{
    IDialog? ActiveDialog { get; }

    event EventHandler? ActiveDialogChanged;

    void DismissDialog();
}
