/*
 * Builds the expander's control themes in code: one for a ToggleButton that shows a chevron next
 * to a header presenter, and one for Expander whose template is applied only when ExpandDirection
 * is Down. The expander template stacks a toggle over a bordered body, ties the toggle's IsChecked
 * two-way to IsExpanded, and shows the body only while expanded. The toggle gets its styling by
 * looking up a ControlTheme under a fixed resource key. Brushes are taken from named resources
 * through ToBrush, so they follow resource changes.
 */
using Avalonia;
using Avalonia.Controls;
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

namespace GARTALIN.Theme
{
    public partial class ThemeIndex : global::Avalonia.Styling.Styles
    {
        /// <summary>
        /// BuildExpanderTemplate looks up this key to theme its toggle. A theme is found only if
        /// one is stored under exactly this key.
        /// </summary>
        private const string ExpanderToggleButtonThemeKey = "SimpleExpanderToggleButtonTheme";

        /// <summary>
        /// Returns a 10-by-40 grid holding a border with no size of its own, so the border fills
        /// the grid. The border is drawn with the TextHighlight brush and rounded by 8.
        /// </summary>
        private static Control BuildHighlightMarker()
        {
            var grid = new Grid();
            // Template priority wins over plain style setters but loses to local values, so users
            // of the control can still override these sizes.
            grid.SetValue(Layoutable.WidthProperty, 10d, BindingPriority.Template);
            grid.SetValue(Layoutable.HeightProperty, 40d, BindingPriority.Template);

            var marker = new Border();
            grid.Children.Add(marker);
            // A resource observable rather than a one-off lookup, so the fill updates when the
            // TextHighlight resource changes.
            marker.Bind(Border.BackgroundProperty, marker.GetResourceObservable("TextHighlight", ToBrush), BindingPriority.Template);
            marker.SetValue(Border.CornerRadiusProperty, new CornerRadius(8), BindingPriority.Template);

            return grid;
        }

        private static ControlTheme CreateExpanderToggleButtonTheme()
        {
            return new ControlTheme
            {
                TargetType = typeof(ToggleButton),
                Setters =
                {
                    new Setter(ContentControl.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("LightBackground")),
                    new Setter(TemplatedControl.PaddingProperty, new Thickness(20, 8, 20, 8)),
                    new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<ToggleButton>(BuildToggleButtonTemplate))
                }
            };
        }

        /// <summary>
        /// Background follows the button's Background, while the 2-wide border uses
        /// LightBackground. With the theme's default Background the two match, so the edge only
        /// shows once Background is changed.
        /// </summary>
        private static Control BuildToggleButtonTemplate(ToggleButton button, INameScope scope)
        {
            var frame = new Border();
            frame[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            frame.SetValue(Border.BorderThicknessProperty, new Thickness(2), BindingPriority.Template);
            frame.SetValue(Border.CornerRadiusProperty, new CornerRadius(5), BindingPriority.Template);
            frame.Bind(Border.BorderBrushProperty, frame.GetResourceObservable("LightBackground", ToBrush), BindingPriority.Template);

            // The Auto column holds the icon and the star column gives the rest of the width to
            // the header.
            var layout = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*")
            };
            frame.Child = layout;

            var icon = new MaterialIcon();
            layout.Children.Add(icon);
            // The chevron is fixed at ChevronDown and does not react to IsChecked in this
            // template.
            icon.SetValue(MaterialIcon.KindProperty, MaterialIconKind.ChevronDown, BindingPriority.Template);
            icon.SetValue(Layoutable.HeightProperty, 35d, BindingPriority.Template);
            icon.SetValue(Layoutable.WidthProperty, 28d, BindingPriority.Template);

            var presenter = new ContentPresenter();
            layout.Children.Add(presenter);
            // The PART_ContentPresenter name, registered in the template scope, is what lets the
            // templated control find and use this presenter.
            presenter.Name = "PART_ContentPresenter";
            presenter.RegisterInNameScope(scope);
            presenter.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
            presenter.SetValue(ContentPresenter.PaddingProperty, new Thickness(5, 0, 5, 0), BindingPriority.Template);
            presenter.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
            presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
            presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
            presenter.SetValue(ContentPresenter.BackgroundProperty, Brushes.Transparent, BindingPriority.Template);
            presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            // The header template is read from the nearest Expander ancestor, not from the button.
            // Outside an Expander this binding finds no source and the header uses no template.
            presenter[!ContentPresenter.ContentTemplateProperty] = new Binding("HeaderTemplate")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(Expander) }
            };

            return frame;
        }

        /// <summary>
        /// The theme sets no template directly. Its only child style supplies one, so Up, Left and
        /// Right expanders get no template from this theme.
        /// </summary>
        private ControlTheme CreateExpanderTheme()
        {
            var downStyle = new Style
            {
                Selector = Selectors.Nesting(null).PropertyEquals(Expander.ExpandDirectionProperty, ExpandDirection.Down)
            };
            downStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new FuncControlTemplate<Expander>(BuildExpanderTemplate)));

            var theme = new ControlTheme
            {
                TargetType = typeof(Expander)
            };
            theme.Children.Add(downStyle);
            return theme;
        }

        private Control BuildExpanderTemplate(Expander expander, INameScope scope)
        {
            var frame = new Border();
            frame[!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);
            frame[!Border.BorderBrushProperty] = new TemplateBinding(TemplatedControl.BorderBrushProperty);
            frame[!Border.BorderThicknessProperty] = new TemplateBinding(TemplatedControl.BorderThicknessProperty);
            frame[!Border.CornerRadiusProperty] = new TemplateBinding(TemplatedControl.CornerRadiusProperty);

            var layout = new Grid
            {
                RowDefinitions = new RowDefinitions("Auto,*")
            };
            frame.Child = layout;

            var toggle = new ToggleButton();
            layout.Children.Add(toggle);
            // The toggle is registered in the name scope under this exact name.
            toggle.Name = "PART_togle";
            toggle.RegisterInNameScope(scope);
            toggle.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
            toggle[!Layoutable.HorizontalAlignmentProperty] = new TemplateBinding(Layoutable.HorizontalAlignmentProperty);
            toggle[!Layoutable.VerticalAlignmentProperty] = new TemplateBinding(Layoutable.VerticalAlignmentProperty);
            toggle[!ContentControl.ContentProperty] = new TemplateBinding(HeaderedContentControl.HeaderProperty);
            // TwoWay so that clicking the toggle writes back to IsExpanded; without it the click
            // would change only the button.
            toggle[!ToggleButton.IsCheckedProperty] = new TemplateBinding(Expander.IsExpandedProperty) { Mode = BindingMode.TwoWay };
            // These styles are searched first, then the application. If neither has the key, the
            // toggle keeps whatever theme it would otherwise get. A found value that is not a
            // ControlTheme becomes null through the cast.
            if (TryGetResource(ExpanderToggleButtonThemeKey, null, out var toggleTheme)
                || (Application.Current?.TryGetResource(ExpanderToggleButtonThemeKey, null, out toggleTheme) ?? false))
            {
                toggle.SetValue(StyledElement.ThemeProperty, toggleTheme as ControlTheme, BindingPriority.Template);
            }

            var body = new Border();
            layout.Children.Add(body);
            body.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
            body.SetValue(Decorator.PaddingProperty, new Thickness(5), BindingPriority.Template);
            body.SetValue(Layoutable.MarginProperty, new Thickness(5, 0, 5, 0), BindingPriority.Template);
            body.Bind(Border.BorderBrushProperty, body.GetResourceObservable("LightBackground", ToBrush), BindingPriority.Template);
            // With no top edge and only the bottom corners rounded, the body closes the open
            // bottom under the toggle as one outline.
            body.SetValue(Border.BorderThicknessProperty, new Thickness(2, 0, 2, 2), BindingPriority.Template);
            body.SetValue(Border.CornerRadiusProperty, new CornerRadius(0, 0, 5, 5), BindingPriority.Template);
            // Hiding the body border collapses its row, because the Auto,* grid then has nothing
            // to measure there.
            body[!Visual.IsVisibleProperty] = new TemplateBinding(Expander.IsExpandedProperty);

            var presenter = new ContentPresenter();
            body.Child = presenter;
            presenter.Name = "PART_ContentPresenter";
            presenter.RegisterInNameScope(scope);
            presenter.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
            // The expander's Padding lands on the presenter, inside the fixed 5 padding of the
            // body border, so the two add up.
            presenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
            presenter[!ContentPresenter.HorizontalContentAlignmentProperty] = new TemplateBinding(ContentControl.HorizontalContentAlignmentProperty);
            presenter[!ContentPresenter.VerticalContentAlignmentProperty] = new TemplateBinding(ContentControl.VerticalContentAlignmentProperty);
            presenter[!ContentPresenter.ContentProperty] = new TemplateBinding(ContentControl.ContentProperty);
            presenter[!ContentPresenter.ContentTemplateProperty] = new TemplateBinding(ContentControl.ContentTemplateProperty);
            // Visibility is bound here as well as on the body, so the content is hidden even if
            // the body's binding is overridden.
            presenter[!Visual.IsVisibleProperty] = new TemplateBinding(Expander.IsExpandedProperty);

            return frame;
        }
    }
}
