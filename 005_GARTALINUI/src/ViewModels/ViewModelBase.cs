using ReactiveUI;

namespace GARTALIN.UI.ViewModels;

/// <summary>
/// Provides a common ReactiveObject base class for all our viewmodels.
/// </summary>
public class ViewModelBase : ReactiveObject
{
    public ViewModelBase() : base()
    {
    }
}
