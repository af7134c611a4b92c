using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using GARTALIN.Controls.Dialogs;

namespace GARTALIN.Theme;

/// <summary>
/// The builders CreateResources registers, one per key, each handing on to the part that builds it.
/// Resources calls every builder with a null service provider.
/// </summary>
public partial class ThemeIndex : Styles
{
    private static ControlTheme BuildTextBlockTheme(IServiceProvider? _) => CreateTextBlockTheme();
    private static ControlTheme BuildTextBoxTheme(IServiceProvider? _) => CreateTextBoxTheme();
    private static ControlTheme BuildBorderTheme(IServiceProvider? _) => BuildBorderTheme();
    private static ControlTheme BuildButtonTheme(IServiceProvider? _) => BuildButtonTheme();
    private static ControlTheme BuildRadioButtonTheme(IServiceProvider? _) => BuildRadioButtonTheme();
    private object BuildToggleSwitchTheme(IServiceProvider? sp) => XamlBuilders.BuildToggleSwitchTheme(CreateRootContext(sp));
    private object BuildToggleButtonTheme(IServiceProvider? sp) => XamlBuilders.BuildToggleButtonTheme(CreateRootContext(sp));
    private object? BuildToolTipTheme(IServiceProvider? _) => FindIncludedResource(typeof(ToolTip));
    private object? BuildSplitViewTheme(IServiceProvider? _) => FindIncludedResource(typeof(SplitView));
    private static ControlTheme BuildDialogTheme(IServiceProvider? _) => BuildDialogTheme();
    private static ControlTheme BuildLevelMeterTheme(IServiceProvider? _) => BuildLevelMeterTheme();
    private static FontFamily BuildRobotoFont(IServiceProvider? _) => BuildBodyFont(null!);
    private static FontFamily BuildMontserratFont(IServiceProvider? _) => BuildHeadingFont(null!);
    private object BuildScrollViewerRepeatButtonTheme(IServiceProvider? sp) => ThemeFactories.BuildRepeatButtonTheme(CreateRootContext(sp));
    private object BuildScrollViewerTheme(IServiceProvider? sp) => ThemeFactories.BuildScrollViewerTheme(CreateRootContext(sp));
    private object BuildScrollBarTheme(IServiceProvider? sp) => XamlBuilders.BuildScrollBarTheme(CreateRootContext(sp));
    private ControlTheme BuildListBoxTheme(IServiceProvider? _) => BuildListBoxTheme();
    private static ControlTheme BuildListBoxItemTheme(IServiceProvider? _) => CreateItemTheme(typeof(ListBoxItem));
    private static ControlTheme BuildComboBoxItemTheme(IServiceProvider? _) => CreateItemTheme(typeof(ComboBoxItem));
    private static ControlTheme BuildValueSliderButtonTheme(IServiceProvider? _) => RoundButtonStyle;
    private static ControlTheme BuildValueSliderTheme(IServiceProvider? _) => ValueSliderStyle;
    private static ControlTheme BuildSimpleExpanderToggleButtonTheme(IServiceProvider? _) => CreateExpanderToggleButtonTheme();
    private ControlTheme BuildExpanderTheme(IServiceProvider? _) => CreateExpanderTheme();
    private object? BuildTabControlTheme(IServiceProvider? _) => FindIncludedResource(typeof(TabControl));
    private object? BuildTabItemTheme(IServiceProvider? _) => FindIncludedResource(typeof(TabItem));

    /// <summary>
    /// The provider the XAML-style builders build a theme with: this theme is the root, and it and
    /// the application are the parents their resource lookups search.
    /// </summary>
    private CompiledAvaloniaXaml.XamlIlContext.Context<ThemeIndex> CreateRootContext(IServiceProvider? sp) => new(sp, this);

    /// <summary>
    /// Themes that the XAML files included by ThemeIndex.axaml hold; only the included styles are
    /// searched, since this theme's Resources lead back here.
    /// </summary>
    private object? FindIncludedResource(object key)
    {
        foreach (var style in this)
        {
            if (style is IResourceProvider provider && provider.TryGetResource(key, null, out var value))
            {
                return value;
            }
        }

        return null;
    }

    /// <summary>
    /// Theme colours are Colors; a brush property bound to a resource observable takes this
    /// converter, as DynamicResource does for a setter.
    /// </summary>
    private static object? ToBrush(object? value) => value is Color color ? new ImmutableSolidColorBrush(color) : value;

    private static IControlTemplate CreateButtonTemplate() =>
        new FuncControlTemplate<Button>((_, scope) => BuildContentPresenter(scope));

    /// <summary>
    /// The window theme sets only colours, so it builds on the theme before it (SimpleTheme's), which
    /// gives windows their template.
    /// </summary>
    private ControlTheme BuildWindowTheme(IServiceProvider? sp)
    {
        var theme = BuildWindowTheme();
        theme.BasedOn = (ControlTheme)new StaticResourceExtension(typeof(Window)).ProvideValue(CreateRootContext(sp));
        return theme;
    }

    private static ControlTheme BuildDialogHostTheme(IServiceProvider? _) => new(typeof(DialogHost))
    {
        Setters =
        {
            new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((_, scope) => BuildDialogHostContent(scope)))
        }
    };

    /// <summary>
    /// The handle of a ValueSlider: a round knob in the primary colour, over the track's 16 height.
    /// </summary>
    private static Control BuildValueSliderThumb(INameScope scope) => new Border
    {
        Width = 20,
        Height = 20,
        CornerRadius = new CornerRadius(10),
        [!Border.BackgroundProperty] = new DynamicResourceExtension("PrimaryColor")
    };

    /// <summary>
    /// Rows of a ListBox or ComboBox drop-down, shown through the buttons' content presenter:
    /// transparent, lit under the pointer and marked while selected.
    /// </summary>
    private static ControlTheme CreateItemTheme(Type targetType) => new(targetType)
    {
        Setters =
        {
            new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 5)),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(5)),
            new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate((_, scope) => BuildContentPresenter(scope)))
        },
        Children =
        {
            new Style(x => x.Nesting().Class(":pointerover"))
            {
                Setters = { new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("LightBackground")) }
            },
            new Style(x => x.Nesting().Class(":selected"))
            {
                Setters = { new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("LighterBackground")) }
            }
        }
    };

    private static ControlTheme BuildComboBoxTheme(IServiceProvider? _) => new(typeof(ComboBox))
    {
        Setters =
        {
            new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("DarkBackground")),
            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
            new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("LighterBackground")),
            new Setter(ComboBox.PlaceholderForegroundProperty, new DynamicResourceExtension("TextHighlight")),
            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10)),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(10, 5)),
            new Setter(ComboBox.VerticalContentAlignmentProperty, VerticalAlignment.Center),
            new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ComboBox>(BuildComboBoxTemplate))
        }
    };

    /// <summary>
    /// The up and down buttons of a NumericUpDown: bare chevrons in the text colour.
    /// </summary>
    private static ControlTheme BuildNumericSpinnerRepeatButtonTheme(IServiceProvider? _) => new(typeof(RepeatButton))
    {
        Setters =
        {
            new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent),
            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(0)),
            new Setter(InputElement.FocusableProperty, false),
            new Setter(TemplatedControl.TemplateProperty, CreateButtonTemplate())
        },
        Children =
        {
            new Style(x => x.Nesting().Class(":pointerover"))
            {
                Setters = { new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("TextHighlight")) }
            }
        }
    };

    /// <summary>
    /// NumericUpDown gets its template, and the ButtonSpinner inside it the spinner template.
    /// </summary>
    private static ControlTheme BuildNumericUpDownTheme(IServiceProvider? _) => new(typeof(NumericUpDown))
    {
        Setters =
        {
            new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("DarkBackground")),
            new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
            new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("LighterBackground")),
            new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
            new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10)),
            new Setter(TemplatedControl.PaddingProperty, new Thickness(5, 0)),
            new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildNumericUpDownTemplate))
        },
        Children =
        {
            new Style(x => x.Nesting().Template().OfType<ButtonSpinner>().Name("PART_Spinner"))
            {
                Setters = { new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate(BuildButtonSpinnerTemplate)) }
            }
        }
    };
}
