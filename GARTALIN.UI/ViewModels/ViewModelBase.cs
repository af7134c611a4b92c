using System.Runtime.CompilerServices;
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

    /// <summary>
    /// Lets view models call ReactiveUI's RaiseAndSetIfChanged without the <c>this.</c> prefix.
    /// </summary>
    protected T RaiseAndSetIfChanged<T>(ref T backingField, T newValue, [CallerMemberName] string? propertyName = null)
        => IReactiveObjectExtensions.RaiseAndSetIfChanged(this, ref backingField, newValue, propertyName);

    protected void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
        => IReactiveObjectExtensions.RaisePropertyChanged(this, propertyName);
}
