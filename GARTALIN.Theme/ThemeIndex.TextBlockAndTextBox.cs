/*
 * Builds the Avalonia control themes for TextBlock and TextBox in code. The TextBlock theme sets
 * base font and colors, then adds nested class styles for heading sizes and a "dark" foreground
 * override. The TextBox theme sets colors, border and shape, and attaches a template from
 * BuildTextBoxTemplate. Colors and fonts go through Resource, so they follow resource changes at
 * runtime.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;

using GARTALIN.Controls;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    internal static ControlTheme CreateTextBlockTheme()
    {
        var theme = new ControlTheme(typeof(TextBlock));
        theme.Setters.Add(Resource(TextBlock.FontFamilyProperty, "Montserrat"));
        theme.Setters.Add(new Setter(TextBlock.BackgroundProperty, Brushes.Transparent));
        theme.Setters.Add(Resource(TextBlock.ForegroundProperty, "Text"));
        theme.Setters.Add(new Setter(TextBlock.FontSizeProperty, 14d));

        // A TextBlock with class "h1" gets size 30 and SemiBold instead of the base 14;
        // "levelbarlabel" keeps 14 but still gains the -1 letter spacing.
        theme.Children.Add(CreateTextClassStyle("title", 50d, FontWeight.Bold));
        theme.Children.Add(CreateTextClassStyle("h1", 30d, FontWeight.SemiBold));
        theme.Children.Add(CreateTextClassStyle("h2", 22d, FontWeight.SemiBold));
        theme.Children.Add(CreateTextClassStyle("h3", 18d, FontWeight.Medium));
        theme.Children.Add(CreateTextClassStyle("levelbarlabel", 14d, FontWeight.Normal));

        // Sets only the foreground, so it can be combined with a heading class, as in "h2 dark".
        var dark = new Style(x => x.Nesting().Class("dark"));
        dark.Setters.Add(Resource(TextBlock.ForegroundProperty, "DarkBackground"));
        theme.Children.Add(dark);

        return theme;
    }

    internal static ControlTheme CreateTextBoxTheme()
    {
        var theme = new ControlTheme(typeof(TextBox));
        theme.Setters.Add(Resource(TemplatedControl.BackgroundProperty, "Background"));
        theme.Setters.Add(Resource(TemplatedControl.ForegroundProperty, "Text"));
        theme.Setters.Add(Resource(TextBox.CaretBrushProperty, "Text"));
        theme.Setters.Add(Resource(TextBox.SelectionBrushProperty, "TextHighlight"));
        // Selected text takes the Background brush, so it contrasts with the TextHighlight
        // selection fill.
        theme.Setters.Add(Resource(TextBox.SelectionForegroundBrushProperty, "Background"));
        theme.Setters.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
        theme.Setters.Add(Resource(TemplatedControl.FontFamilyProperty, "Montserrat"));
        theme.Setters.Add(Resource(TemplatedControl.BorderBrushProperty, "LighterBackground"));
        theme.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2)));
        theme.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10)));
        theme.Setters.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0)));
        // FuncControlTemplate calls BuildTextBoxTemplate each time a TextBox applies its template.
        theme.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
            new FuncControlTemplate<TextBox>(BuildTextBoxTemplate)));
        return theme;
    }

    private static Style CreateTextClassStyle(string className, double fontSize, FontWeight fontWeight)
    {
        // Nesting() ties the class selector to the themed control itself.
        var style = new Style(x => x.Nesting().Class(className));
        style.Setters.Add(new Setter(TextBlock.FontSizeProperty, fontSize));
        style.Setters.Add(Resource(TextBlock.FontFamilyProperty, "Montserrat"));
        style.Setters.Add(new Setter(TextBlock.LetterSpacingProperty, -1d));
        style.Setters.Add(new Setter(TextBlock.FontWeightProperty, fontWeight));
        return style;
    }

    private static Setter Resource(AvaloniaProperty property, string key)
    {
        // DynamicResourceExtension looks the key up at runtime and re-applies it when the resource
        // changes, so swapping resources restyles text without rebuilding the theme.
        return new Setter(property, new DynamicResourceExtension(key));
    }
}
