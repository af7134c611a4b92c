/*
 * Builds the control theme for LevelMeter. It takes the background from a dynamic resource, builds
 * the template in code through BuildLevelMeterTemplate, and restyles each Label inside that
 * template with zero spacing and a themed text color and font.
 */
using System;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using GARTALIN.Controls.Level;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    private static ControlTheme BuildLevelMeterTheme()
    {
        var theme = new ControlTheme
        {
            TargetType = typeof(LevelMeter)
        };

        theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("Background")));
        // The template delegate receives the LevelMeter instance it is applied to.
        theme.Add(new Setter(TemplatedControl.TemplateProperty,
            new FuncControlTemplate<LevelMeter>(BuildLevelMeterTemplate)));

        // Nesting() stands for the themed LevelMeter and Template() limits the match to controls
        // inside its template, so Labels outside the meter are not affected.
        var labelStyle = new Style(x => x.Nesting().Template().OfType(typeof(Label)));
        labelStyle.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
        labelStyle.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(0d, 0d, 0d, 0d)));
        labelStyle.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")));
        labelStyle.Add(new Setter(TemplatedControl.FontFamilyProperty, new DynamicResourceExtension("Montserrat")));
        labelStyle.Add(new Setter(TemplatedControl.FontSizeProperty, 14d));
        theme.Add(labelStyle);

        return theme;
    }
}
