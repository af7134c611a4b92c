namespace GARTALIN.Controls.Dialogs;

public interface IDialog
{
    /// <summary>
    /// Closes this dialog if it is the one its manager shows.
    /// </summary>
    void Dismiss();
}
