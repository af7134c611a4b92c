/*
 * Builds the RadioButton control theme in code rather than XAML. BuildRadioButtonTheme sets
 * brushes, border, padding, margin and a template whose factory, BuildRadioButtonTemplate, places
 * a content presenter and a right-aligned chevron icon in one Grid. BuildContentPresenter names
 * and registers the presenter and ties its visual properties to the templated RadioButton through
 * BindToTemplate, so the theme's setters and its nested state styles reach the presenter. Brushes
 * are dynamic resource keys, so they follow resource changes at runtime, and only the checked
 * state changes the border brush.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    /// <summary>
    /// The chevron drawn at the right edge of every radio button (the menu items).
    /// </summary>
    private const MaterialIconKind RadioButtonIconKind = MaterialIconKind.ChevronRight;

    private static void BindToTemplate(AvaloniaObject target, AvaloniaProperty property, AvaloniaProperty source)
    {
        // A TemplateBinding reads the source property from the control whose template created the
        // target, so this works only on elements built inside a template factory.
        AvaloniaObjectExtensions.Bind(target, property, new TemplateBinding(source));
    }

    private static ContentPresenter BuildContentPresenter(INameScope scope)
    {
        var presenter = new ContentPresenter { Name = "PART_ContentPresenter" };
        // The Name and the scope registration use the same string, so a lookup by that name within
        // the template resolves to this presenter.
        scope.Register("PART_ContentPresenter", presenter);

        BindToTemplate(presenter, ContentPresenter.PaddingProperty, TemplatedControl.PaddingProperty);
        BindToTemplate(presenter, ContentPresenter.BorderBrushProperty, TemplatedControl.BorderBrushProperty);
        BindToTemplate(presenter, ContentPresenter.BackgroundProperty, TemplatedControl.BackgroundProperty);
        BindToTemplate(presenter, ContentPresenter.ForegroundProperty, TemplatedControl.ForegroundProperty);
        BindToTemplate(presenter, ContentPresenter.BorderThicknessProperty, TemplatedControl.BorderThicknessProperty);
        BindToTemplate(presenter, ContentPresenter.CornerRadiusProperty, TemplatedControl.CornerRadiusProperty);
        BindToTemplate(presenter, ContentPresenter.ContentProperty, ContentControl.ContentProperty);
        BindToTemplate(presenter, ContentPresenter.ContentTemplateProperty, ContentControl.ContentTemplateProperty);
        BindToTemplate(presenter, ContentPresenter.HorizontalContentAlignmentProperty, ContentControl.HorizontalContentAlignmentProperty);
        BindToTemplate(presenter, ContentPresenter.VerticalContentAlignmentProperty, ContentControl.VerticalContentAlignmentProperty);
        // With this set, an underscore before a letter in string content marks that letter as an
        // access key.
        presenter.SetValue(ContentPresenter.RecognizesAccessKeyProperty, true, BindingPriority.Template);
        // The attached text foreground is bound as well, so text inside the content picks up the
        // hover and pressed foreground changes.
        BindToTemplate(presenter, TextElement.ForegroundProperty, TemplatedControl.ForegroundProperty);
        AvaloniaObjectExtensions.Bind(presenter, TextElement.FontFamilyProperty, new DynamicResourceExtension("Montserrat"));
        // Font size, style and weight are fixed at template priority rather than bound, so a
        // FontSize set on the RadioButton is overridden here and does not reach the text.
        presenter.SetValue(TextElement.FontSizeProperty, 18d, BindingPriority.Template);
        presenter.SetValue(TextElement.FontStyleProperty, FontStyle.Normal, BindingPriority.Template);
        presenter.SetValue(TextElement.FontWeightProperty, FontWeight.SemiBold, BindingPriority.Template);

        return presenter;
    }

    private static Control BuildRadioButtonTemplate(RadioButton parent, INameScope scope)
    {
        var grid = new Grid();
        // With no row or column definitions, both children share one cell; the icon is added
        // second, so it draws over the presenter's right padding.
        grid.Children.Add(BuildContentPresenter(scope));

        var icon = new MaterialIcon();
        grid.Children.Add(icon);
        icon.SetValue(MaterialIcon.KindProperty, RadioButtonIconKind, BindingPriority.Template);
        icon.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
        icon.SetValue(Layoutable.HeightProperty, 30d, BindingPriority.Template);
        icon.SetValue(Layoutable.WidthProperty, 30d, BindingPriority.Template);

        return grid;
    }

    /// <summary>
    /// Each call builds a new ControlTheme instance. Its setters apply to every RadioButton that
    /// uses this theme.
    /// </summary>
    private static ControlTheme BuildRadioButtonTheme()
    {
        return new ControlTheme(typeof(RadioButton))
        {
            Setters =
            {
                new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
                new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ButtonDefault")),
                new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("LightBackground")),
                new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2d, 2d, 2d, 2d)),
                new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(5d, 5d, 5d, 5d)),
                new Setter(TemplatedControl.PaddingProperty, new Thickness(20d, 8d, 20d, 8d)),
                new Setter(Layoutable.MarginProperty, new Thickness(10d, 10d, 10d, 10d)),
                new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<RadioButton>(BuildRadioButtonTemplate)),
            },
            Children =
            {
                new Style(x => x.Nesting().Class(":pointerover"))
                {
                    // Later nested styles win when several match, so order matters. A hovered
                    // button that is also checked shows the checked brushes, because the checked
                    // style comes last. A pressed button under the pointer shows the default
                    // brushes, because the pressed style follows the hover style.
                    Setters =
                    {
                        new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("TextHighlight")),
                        new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ButtonDefaultHover")),
                    },
                },
                new Style(x => x.Nesting().Class(":pressed"))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
                        new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ButtonDefault")),
                    },
                },
                new Style(x => x.Nesting().Class(":checked"))
                {
                    Setters =
                    {
                        new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text")),
                        new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("ButtonDefault")),
                        new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("PrimaryColor")),
                    },
                },
            },
        };
    }
}
