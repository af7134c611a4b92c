using Avalonia.Collections;

namespace GARTALIN.Controls.Toasts;

public interface IToastManager
{
    /// <summary>
    /// The toasts on show, oldest first; a ToastHost presents them.
    /// </summary>
    IAvaloniaReadOnlyList<IToast> Toasts { get; }

    void DismissAll();
}
