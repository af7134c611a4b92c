/*
 * Builds the control theme that styles every Button this theme applies to. Base setters give a
 * bordered, rounded, centred look whose colours come from resource keys looked up at runtime.
 * Nested styles then change those colours for hover and press, and for three opt-in classes
 * (Primary, Outlined, Subtle), each with its own hover and press states. The visual tree comes
 * from CreateButtonTemplate, which is set as the Template value.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    /// <summary>
    /// Wraps a resource key in a dynamic lookup, so the property follows that resource when it
    /// changes instead of keeping the value found at style time.
    /// </summary>
    private static Setter DynamicSetter(AvaloniaProperty property, string resourceKey) =>
        new Setter(property, new DynamicResourceExtension(resourceKey));

    private static ControlTheme BuildButtonTheme()
    {
        var theme = new ControlTheme(typeof(Button));

        // A 2-pixel border painted with the LightBackground brush is the default outline; Primary
        // and Subtle set it back to 0.
        theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
        theme.Setters.Add(DynamicSetter(TemplatedControl.ForegroundProperty, "Text"));
        theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(5)));
        theme.Setters.Add(DynamicSetter(TemplatedControl.BackgroundProperty, "ButtonDefault"));
        theme.Setters.Add(DynamicSetter(TemplatedControl.BorderBrushProperty, "LightBackground"));
        theme.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
        theme.Setters.Add(new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
        // Thickness(20, 8) means 20 on the left and right and 8 on the top and bottom.
        theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(20, 8)));
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty, CreateButtonTemplate()));

        // These state styles apply to every button, including the class variants, unless a later
        // style sets the same property.
        theme.Children.Add(new Style(x => x.Nesting().Class(":pointerover"))
        {
            Setters =
            {
                DynamicSetter(TemplatedControl.ForegroundProperty, "DarkBackground"),
                DynamicSetter(TemplatedControl.BackgroundProperty, "ButtonDefaultHover")
            }
        });

        // Listed after :pointerover, so while a hovered button is held down these setters take
        // over and restore the resting colours.
        theme.Children.Add(new Style(x => x.Nesting().Class(":pressed"))
        {
            Setters =
            {
                DynamicSetter(TemplatedControl.ForegroundProperty, "Text"),
                DynamicSetter(TemplatedControl.BackgroundProperty, "ButtonDefault")
            }
        });

        // Primary drops the border and fills with the primary colour; its own hover and press
        // styles change only the background, so the DarkBackground foreground stays in every
        // state.
        theme.Children.Add(new Style(x => x.Nesting().Class("Primary"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                DynamicSetter(TemplatedControl.ForegroundProperty, "DarkBackground"),
                DynamicSetter(TemplatedControl.BackgroundProperty, "PrimaryColor")
            },
            Children =
            {
                new Style(x => x.Nesting().Class(":pointerover"))
                {
                    Setters = { DynamicSetter(TemplatedControl.BackgroundProperty, "PrimaryColorHighlight") }
                },
                new Style(x => x.Nesting().Class(":pressed"))
                {
                    Setters = { DynamicSetter(TemplatedControl.BackgroundProperty, "PrimaryColorGradient") }
                }
            }
        });

        // Outlined keeps the border but clears the fill; because this style comes after the base
        // :pointerover, its Transparent background wins while hovering.
        theme.Children.Add(new Style(x => x.Nesting().Class("Outlined"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)),
                DynamicSetter(TemplatedControl.ForegroundProperty, "Text"),
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent)
            },
            Children =
            {
                new Style(x => x.Nesting().Class(":pointerover"))
                {
                    // Replaces the base hover foreground (DarkBackground), which would be hard to
                    // read on a transparent fill.
                    Setters = { DynamicSetter(TemplatedControl.ForegroundProperty, "TextHighlight") }
                },
                new Style(x => x.Nesting().Class(":pressed"))
                {
                    Setters = { DynamicSetter(TemplatedControl.BackgroundProperty, "Background") }
                }
            }
        });

        // Subtle shows only coloured text: no border and no fill, with hover and press shifting
        // the text colour rather than the background.
        theme.Children.Add(new Style(x => x.Nesting().Class("Subtle"))
        {
            Setters =
            {
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0)),
                DynamicSetter(TemplatedControl.ForegroundProperty, "PrimaryColor"),
                new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent)
            },
            Children =
            {
                new Style(x => x.Nesting().Class(":pointerover"))
                {
                    Setters = { DynamicSetter(TemplatedControl.ForegroundProperty, "PrimaryColorHighlight") }
                },
                new Style(x => x.Nesting().Class(":pressed"))
                {
                    Setters = { DynamicSetter(TemplatedControl.ForegroundProperty, "PrimaryColorGradient") }
                }
            }
        });

        return theme;
    }
}
