/*
 * Builds, in code, a control template tree for a TextBox and control themes for Border and Window
 * within the ThemeIndex styles. BuildTextBoxTemplate nests a text presenter in a panel in a
 * border, registers the named parts in the given name scope, binds their properties to the TextBox
 * and returns the border as the template root. BuildBorderTheme and BuildWindowTheme each return a
 * ControlTheme with base setters, and the Border theme adds nested styles selected by the classes
 * panel and content.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;
using GARTALIN.Controls;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    private static Control BuildTextBoxTemplate(TextBox textBox, INameScope scope)
    {
        var border = new Border { Name = "border" };
        // Registering the root under "border" in the template name scope lets it be found by that
        // name once the template is applied.
        scope.Register("border", border);
        border.Bind(Border.BackgroundProperty, TemplateBind(TemplatedControl.BackgroundProperty));
        border.Bind(Border.BorderBrushProperty, TemplateBind(TemplatedControl.BorderBrushProperty));
        border.Bind(Border.BorderThicknessProperty, TemplateBind(TemplatedControl.BorderThicknessProperty));
        border.Bind(Border.CornerRadiusProperty, TemplateBind(TemplatedControl.CornerRadiusProperty));
        border.Bind(Decorator.PaddingProperty, TemplateBind(TemplatedControl.PaddingProperty));
        // MinHeight is forwarded to the border, so a minimum height set on the TextBox constrains
        // the whole template.
        border.Bind(Layoutable.MinHeightProperty, TemplateBind(Layoutable.MinHeightProperty));

        var panel = new Panel();
        border.Child = panel;
        panel.Bind(Layoutable.HorizontalAlignmentProperty, TemplateBind(Layoutable.HorizontalAlignmentProperty));
        panel.Bind(Layoutable.VerticalAlignmentProperty, TemplateBind(Layoutable.VerticalAlignmentProperty));

        var textPresenter = new TextPresenter();
        panel.Children.Add(textPresenter);
        textPresenter.Name = "PART_TextPresenter";
        // The TextBox looks up its presenter by the name PART_TextPresenter when the template is
        // applied, so this name must match exactly.
        scope.Register("PART_TextPresenter", textPresenter);
        // These two values use Template priority, so a local value set on the presenter overrides
        // them.
        textPresenter.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        textPresenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        textPresenter.Bind(TextElement.FontSizeProperty, TemplateBind(TemplatedControl.FontSizeProperty));
        textPresenter.Bind(TextElement.FontFamilyProperty, TemplateBind(TemplatedControl.FontFamilyProperty));
        textPresenter.Bind(TextPresenter.CaretBrushProperty, TemplateBind(TextBox.CaretBrushProperty));
        textPresenter.Bind(TextPresenter.CaretIndexProperty, TemplateBind(TextBox.CaretIndexProperty));
        textPresenter.Bind(TextPresenter.CaretBlinkIntervalProperty, TemplateBind(TextBox.CaretBlinkIntervalProperty));
        textPresenter.Bind(TextPresenter.SelectionBrushProperty, TemplateBind(TextBox.SelectionBrushProperty));
        textPresenter.Bind(TextPresenter.SelectionStartProperty, TemplateBind(TextBox.SelectionStartProperty));
        textPresenter.Bind(TextPresenter.SelectionEndProperty, TemplateBind(TextBox.SelectionEndProperty));
        textPresenter.Bind(TextPresenter.SelectionForegroundBrushProperty, TemplateBind(TextBox.SelectionForegroundBrushProperty));
        // Text uses an explicit two-way TemplateBinding, unlike the other properties, so text
        // typed into the presenter is written back to TextBox.Text.
        textPresenter.Bind(TextPresenter.TextProperty, (IBinding)new TemplateBinding(TextBox.TextProperty) { Mode = BindingMode.TwoWay });
        textPresenter.Bind(TextPresenter.TextAlignmentProperty, TemplateBind(TextBox.TextAlignmentProperty));
        textPresenter.Bind(TextPresenter.TextWrappingProperty, TemplateBind(TextBox.TextWrappingProperty));

        return border;
    }

    private static ControlTheme BuildBorderTheme()
    {
        var theme = new ControlTheme(typeof(Border));
        // A Border gets Padding 2 unless a class style below overrides it; a Border with class
        // panel ends up with Padding 20, Margin 10 and CornerRadius 10.
        theme.Setters.Add(new Setter(Decorator.PaddingProperty, new Thickness(2)));

        var panelStyle = new Style(x => x.Nesting().Class("panel"));
        panelStyle.Setters.Add(new Setter(Decorator.PaddingProperty, new Thickness(20)));
        panelStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(10)));
        // The background comes from the "Background" resource at runtime and follows changes to
        // that resource.
        panelStyle.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("Background")));
        panelStyle.Setters.Add(new Setter(Border.CornerRadiusProperty, new CornerRadius(10)));
        theme.Children.Add(panelStyle);

        var contentStyle = new Style(x => x.Nesting().Class("content"));
        // The relative points are fractions of the border's bounds, so the gradient runs from 70%
        // across and 20% down to the bottom-right corner at any size.
        var contentBrush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0.7, 0.2, RelativeUnit.Relative),
            EndPoint = new RelativePoint(1, 1, RelativeUnit.Relative),
        };
        contentBrush.GradientStops.Add(new GradientStop(Color.FromUInt32(0xFF151518), 0));
        contentBrush.GradientStops.Add(new GradientStop(Color.FromUInt32(0xFF28282E), 1));
        contentStyle.Setters.Add(new Setter(Border.BackgroundProperty, contentBrush));
        theme.Children.Add(contentStyle);

        return theme;
    }

    private static ControlTheme BuildWindowTheme()
    {
        var theme = new ControlTheme(typeof(Window));
        // Both Window brushes come from dynamic resources, so windows pick up changes to
        // "DarkBackground" and "PrimaryColor" at runtime.
        theme.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("DarkBackground")));
        theme.Setters.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("PrimaryColor")));
        return theme;
    }
}
