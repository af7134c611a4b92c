/*
 * Builds in code the Avalonia controls and styles for a horizontally scrolling tab strip and for
 * ScrollBar. BuildTabViewerTemplate returns a two-row grid with a scroll content presenter on top
 * and a horizontal scroll bar under it. BuildScrollBarTheme returns a ControlTheme whose nested
 * styles pick a template by orientation, restyle the thumb and repeat buttons, and give bars with
 * the "tabControl" class their own template. The tab viewer's scroll bar carries that class, which
 * is what ties the two methods together. Templates are handed over as function pointers to
 * deferred factories that get the same service provider.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input.GestureRecognizers;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using System;

namespace GARTALIN.Theme
{
    public partial class ThemeIndex : Styles
    {
        private partial class XamlBuilders
        {
            public static object BuildTabViewerTemplate(IServiceProvider serviceProvider)
            {
                // When the provider offers no INameScope, the parts are still built but are not
                // registered under their names.
                var nameScope = serviceProvider.GetService(typeof(INameScope)) as INameScope;

                // Row 0 sizes to the presenter and row 1 takes what is left; in a grid 80 high
                // whose presenter wants 50, the scroll bar row gets 30.
                var grid = new Grid
                {
                    RowDefinitions = new RowDefinitions
                    {
                        new RowDefinition(new GridLength(0d, GridUnitType.Auto)),
                        new RowDefinition(new GridLength(1d, GridUnitType.Star))
                    }
                };

                // The name given here and the one registered on the next line must match, because
                // the templated control finds its parts by name.
                var contentPresenter = new ScrollContentPresenter { Name = "PART_ContentPresenter" };
                nameScope?.Register("PART_ContentPresenter", contentPresenter);
                // Template priority lets styles or local values on the part override these
                // settings.
                contentPresenter.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                // Padding and background follow the templated control, so setting them on the
                // control reaches the presenter.
                contentPresenter[!ContentPresenter.PaddingProperty] = new TemplateBinding(TemplatedControl.PaddingProperty);
                contentPresenter[!ContentPresenter.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty);

                var scrollGestureRecognizer = new ScrollGestureRecognizer();
                // Swipes scroll sideways only when the presenter can scroll horizontally. Vertical
                // gesture scrolling is fixed off, so the strip never pans up or down by touch.
                scrollGestureRecognizer[!ScrollGestureRecognizer.CanHorizontallyScrollProperty] = contentPresenter[!ScrollContentPresenter.CanHorizontallyScrollProperty];
                scrollGestureRecognizer.CanVerticallyScroll = false;
                // Inertia comes from the presenter's value of the ScrollViewer property, not from
                // a property of its own.
                scrollGestureRecognizer[!ScrollGestureRecognizer.IsScrollInertiaEnabledProperty] = contentPresenter[!ScrollViewer.IsScrollInertiaEnabledProperty];
                contentPresenter.GestureRecognizers.Add(scrollGestureRecognizer);
                grid.Children.Add(contentPresenter);

                var horizontalScrollBar = new ScrollBar { Name = "PART_HorizontalScrollBar" };
                nameScope?.Register("PART_HorizontalScrollBar", horizontalScrollBar);
                horizontalScrollBar.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                // This class selects the tabControl style in BuildScrollBarTheme, which gives this
                // bar its height, margin and template.
                horizontalScrollBar.Classes.Add("tabControl");
                horizontalScrollBar.SetValue(ScrollBar.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);
                grid.Children.Add(horizontalScrollBar);

                return grid;
            }

            /// <summary>
            /// Marked unsafe because it takes function pointers to the template builders.
            /// </summary>
            public static unsafe object BuildScrollBarTheme(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme(typeof(ScrollBar));

                // The bar's orientation pseudo-class picks the template. Horizontal bars are fixed
                // 20 high and vertical bars 20 wide.
                var horizontalStyle = new Style(x => x.Nesting().Class(":horizontal"));
                horizontalStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 20d));
                horizontalStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&BuildHorizontalScrollBarTemplate, serviceProvider)
                }));
                theme.Children.Add(horizontalStyle);

                var verticalStyle = new Style(x => x.Nesting().Class(":vertical"));
                verticalStyle.Setters.Add(new Setter(Layoutable.WidthProperty, 20d));
                verticalStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&BuildVerticalScrollBarTemplate, serviceProvider)
                }));
                theme.Children.Add(verticalStyle);

                // Template() reaches into the bar's own template for the Thumb named "thumb". A
                // corner radius of 10 on a 20-thick bar rounds its ends fully.
                var thumbStyle = new Style(x => x.Nesting().Template().OfType<Thumb>().Name("thumb"));
                // Dynamic resources are used so the colours follow later resource changes.
                thumbStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("LightBackground")));
                thumbStyle.Setters.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10d, 10d, 10d, 10d)));
                thumbStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&BuildThumbTemplate, serviceProvider)
                }));
                theme.Children.Add(thumbStyle);

                // Listed after the thumb style, so its Background takes over while the pointer is
                // on the thumb.
                var thumbPointerOverStyle = new Style(x => x.Nesting().Template().OfType<Thumb>().Name("thumb").Class(":pointerover"));
                thumbPointerOverStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("Background")));
                theme.Children.Add(thumbPointerOverStyle);

                // Buttons with the "repeat" and "repeattrack" classes get the same dark fill and
                // no border.
                var repeatStyle = new Style(x => x.Nesting().Template().OfType<RepeatButton>().Class("repeat"));
                repeatStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("DarkBackground")));
                repeatStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
                theme.Children.Add(repeatStyle);

                var repeatTrackStyle = new Style(x => x.Nesting().Template().OfType<RepeatButton>().Class("repeattrack"));
                repeatTrackStyle.Setters.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("DarkBackground")));
                repeatTrackStyle.Setters.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
                theme.Children.Add(repeatTrackStyle);

                // A horizontal bar with this class matches both this style and ":horizontal".
                // Since this style is added later, its template is the one used.
                var tabControlStyle = new Style(x => x.Nesting().Class("tabControl"));
                tabControlStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 20d));
                tabControlStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 0d, 0d, 0d)));
                tabControlStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&BuildTabScrollBarTemplate, serviceProvider)
                }));
                theme.Children.Add(tabControlStyle);

                return theme;
            }
        }
    }
}
