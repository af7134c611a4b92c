using Avalonia.Controls;

namespace GARTALIN.Controls.Dialogs;

public class DialogBuilder
{
    private readonly Dialog _dialog;
    private Func<IDialog, object>? _viewModelFactory;

    private DialogBuilder(DialogManager manager)
    {
        _dialog = new Dialog(manager);
    }

    public static DialogBuilder Create(DialogManager manager) => new(manager);

    public DialogBuilder SetTitle(string title)
    {
        _dialog.Title = title;
        return this;
    }

    public DialogBuilder SetContent(object content)
    {
        _dialog.Content = content;
        return this;
    }

    /// <summary>
    /// Adds a button with the given style class. A dismissing button closes the dialog before it
    /// runs the action, so the action may show the next dialog.
    /// </summary>
    public DialogBuilder AddActionButton(string text, Action<IDialog> onClick, bool dismissOnClick, string cssClass)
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
                _dialog.Dismiss();
            }

            onClick?.Invoke(_dialog);
        };
        _dialog.ActionButtons.Add(button);
        return this;
    }

    public DialogBuilder SetCanDissmissWithClick(bool canDismiss)
    {
        _dialog.CanDismissWithClick = canDismiss;
        return this;
    }

    /// <summary>
    /// The dialog then shows only the view the factory makes; the factory receives the dialog so
    /// the view can dismiss it.
    /// </summary>
    public DialogBuilder SetViewModel(Func<IDialog, object> factory)
    {
        _viewModelFactory = factory;
        return this;
    }

    public IDialog Build()
    {
        if (_viewModelFactory != null)
        {
            _dialog.ViewModel = _viewModelFactory(_dialog);
            _dialog.IsViewModelOnly = true;
        }

        return _dialog;
    }
}
