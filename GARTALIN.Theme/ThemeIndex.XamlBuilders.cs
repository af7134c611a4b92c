/*
 * Builds the controls that the theme's XAML-style templates ask for. Each public builder receives
 * a service provider, reads the name scope and the root theme from it, and hands on to a
 * ThemeIndex or TemplateBuilders method. The three ToggleSwitch templates are instead built from
 * XAML ControlTemplates held in the root theme's resources. The provider must supply INameScope
 * and IRootObjectProvider, because Scope and Root cast the services without a check.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Styling;

namespace GARTALIN.Theme
{
    public partial class ThemeIndex : Styles
    {
        private partial class XamlBuilders
        {
            /// <summary>
            /// The root passed in is null, so the context's root comes from serviceProvider's
            /// IRootObjectProvider, and it stays null when no such provider exists.
            /// </summary>
            private static CompiledAvaloniaXaml.XamlIlContext.Context<ThemeIndex> CreateContext(IServiceProvider? serviceProvider) =>
                new(serviceProvider, null);

            // The ToggleSwitch templates: the default one (ThemeIndex.axaml), "dipswitch"
            // (CheckBoxAndDipSwitch.axaml) and "mode" (ModeToggleTemplate.axaml).
            public static object BuildBodyToggleTemplate(IServiceProvider serviceProvider) => BuildFromTemplate(serviceProvider, "BodyToggleTemplate");

            public static object BuildDipSwitchTemplate(IServiceProvider serviceProvider) => BuildFromTemplate(serviceProvider, "DipSwitchTemplate");

            public static object BuildModeToggleTemplate(IServiceProvider serviceProvider) => BuildFromTemplate(serviceProvider, "ModeToggleTemplate");

            // The ToggleButton template.
            public static object BuildToggleButtonPresenter(IServiceProvider serviceProvider) => BuildContentPresenter(Scope(serviceProvider));

            // The ScrollBar templates: horizontal, vertical, the thumb and the thin "tabControl" bar.
            public static object BuildHorizontalScrollBarTemplate(IServiceProvider serviceProvider) => ThemeIndex.BuildHorizontalScrollBarTemplate(Scope(serviceProvider));

            public static object BuildVerticalScrollBarTemplate(IServiceProvider serviceProvider) => TemplateBuilders.BuildVerticalScrollBarTemplate(Scope(serviceProvider));

            public static object BuildThumbTemplate(IServiceProvider serviceProvider) => TemplateBuilders.BuildThumbTemplate(Scope(serviceProvider));

            public static object BuildTabScrollBarTemplate(IServiceProvider serviceProvider) => Root(serviceProvider).BuildTabScrollBarTemplate(Scope(serviceProvider));

            private static INameScope Scope(IServiceProvider serviceProvider) =>
                (INameScope)serviceProvider.GetService(typeof(INameScope))!;

            private static ThemeIndex Root(IServiceProvider serviceProvider) =>
                (ThemeIndex)((IRootObjectProvider)serviceProvider.GetService(typeof(IRootObjectProvider))!).RootObject;

            /// <summary>
            /// Builds the XAML ControlTemplate stored under key and registers its named parts in the
            /// name scope of the template being applied, where the control looks them up.
            /// </summary>
            private static Control BuildFromTemplate(IServiceProvider serviceProvider, string key)
            {
                // A missing key leaves template null, and the Build call below then throws.
                Root(serviceProvider).TryGetResource(key, null, out var template);
                // The template is built with no outer provider, and Result is the control tree it
                // produced.
                var content = ((ControlTemplate)template!).Build(null!)!.Result;
                var scope = Scope(serviceProvider);
                // The walk includes the top element itself. Registering every named element lets
                // the templated control find its named parts in the scope of the template being
                // applied.
                foreach (var element in content.GetSelfAndLogicalDescendants().OfType<StyledElement>())
                {
                    if (element.Name is { } name)
                    {
                        scope.Register(name, element);
                    }
                }

                return content;
            }
        }
    }
}
