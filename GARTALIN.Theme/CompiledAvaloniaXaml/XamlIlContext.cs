using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;

// The helpers ThemeIndex.EnableToggleAndToggleButton.cs was written against. Avalonia's XAML compiler generates its own
// copies only for the XAML it compiles itself, so the theme carries these under its own namespace.
namespace GARTALIN.Theme.CompiledAvaloniaXaml
{
    internal static class XamlIlContext
    {
        /// <summary>
        /// The service provider a XamlBuilders method builds with: it gives the root object, the stack of
        /// objects being built (newest first, then the outer provider's, or else the root and the
        /// application) and the target of a markup extension. The name scope and any other service
        /// come from the outer provider, which is null when a theme is built from Resources.
        /// </summary>
        internal sealed class Context<TTarget> : IServiceProvider, IRootObjectProvider, IAvaloniaXamlIlParentStackProvider, IProvideValueTarget
        {
            private readonly IServiceProvider? _outer;
            private readonly List<object> _parents = new();

            public Context(IServiceProvider? outer, object? rootObject)
            {
                _outer = outer;
                RootObject = (outer?.GetService(typeof(IRootObjectProvider)) as IRootObjectProvider)?.RootObject ?? rootObject!;
                AvaloniaNameScope = outer?.GetService(typeof(INameScope)) as INameScope ?? new NameScope();
            }

            public object RootObject { get; }

            public object? IntermediateRoot { get; set; }

            public INameScope AvaloniaNameScope { get; }

            public object? ProvideTargetProperty { get; set; }

            object IRootObjectProvider.IntermediateRootObject => IntermediateRoot ?? RootObject;

            object IProvideValueTarget.TargetObject => _parents.Count > 0 ? _parents[^1] : RootObject;

            object IProvideValueTarget.TargetProperty => ProvideTargetProperty!;

            public IEnumerable<object> Parents
            {
                get
                {
                    for (var i = _parents.Count - 1; i >= 0; i--)
                    {
                        yield return _parents[i];
                    }

                    if (_outer?.GetService(typeof(IAvaloniaXamlIlParentStackProvider)) is IAvaloniaXamlIlParentStackProvider outerStack)
                    {
                        foreach (var parent in outerStack.Parents)
                        {
                            yield return parent;
                        }
                    }
                    else
                    {
                        yield return RootObject;
                        if (Application.Current is { } application)
                        {
                            yield return application;
                        }
                    }
                }
            }

            public void PushParent(object parent) => _parents.Add(parent);

            public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

            public object? GetService(Type serviceType)
            {
                if (serviceType == typeof(IRootObjectProvider)
                    || serviceType == typeof(IAvaloniaXamlIlParentStackProvider)
                    || serviceType == typeof(IProvideValueTarget))
                {
                    return this;
                }

                return _outer?.GetService(serviceType);
            }
        }
    }

    internal static class XamlIlHelpers
    {
        private static IPropertyInfo? s_setterValue;

        /// <summary>The Value property of a Setter, as the target of a markup extension.</summary>
        public static IPropertyInfo SetterValueProperty() => s_setterValue ??= new ClrPropertyInfo(
            nameof(Setter.Value), o => ((Setter)o).Value, (o, v) => ((Setter)o).Value = v, typeof(object));
    }

    internal static class XamlDynamicSetters
    {
        /// <summary>Sets ContentPresenter.Content: a binding is bound, anything else is set at the given priority.</summary>
        public static void SetContent(ContentPresenter target, BindingPriority priority, IBinding? value)
        {
            if (value != null)
            {
                target.Bind(ContentPresenter.ContentProperty, value);
            }
            else
            {
                target.SetValue(ContentPresenter.ContentProperty, value, priority);
            }
        }
    }
}
