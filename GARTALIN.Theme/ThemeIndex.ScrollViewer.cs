/*
 * Builds two Avalonia control themes in code, plus the visual tree that one of them uses. The
 * repeat-button theme layers colors, sizing and a rounded shape on top of the default RepeatButton
 * theme, which it looks up through the service provider. It also switches colors while the pointer
 * is over the button. The ScrollViewer theme installs a template delegate that calls
 * BuildScrollViewerTemplate for every templated ScrollViewer, and gives viewers with the
 * "tabViewer" class a separately built template. The template registers its parts by name in the
 * scope it is given, so the ScrollViewer can find them.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.GestureRecognizers;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Styling;

namespace GARTALIN.Theme {
    public partial class ThemeIndex : Styles {
        private static partial class ThemeFactories {
            // Control theme for RepeatButtons that ask for it by the "ScrollViewerRepeatButton" key.
            public static object BuildRepeatButtonTheme(IServiceProvider serviceProvider) {
                // BasedOn pulls in the default theme keyed by the RepeatButton type, so any
                // property not set below keeps its default value. That resource must be resolvable
                // through serviceProvider at the moment this runs.
                var theme = new ControlTheme(typeof(RepeatButton)) {
                    BasedOn = (ControlTheme)new StaticResourceExtension(typeof(RepeatButton)).ProvideValue(serviceProvider)
                };
                // Background and border brush both follow "LightBackground". Because these are
                // dynamic resources, they update when the resource changes at runtime.
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("LightBackground").ProvideValue(serviceProvider)));
                theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("LightBackground").ProvideValue(serviceProvider)));
                theme.Add(new Setter(Layoutable.WidthProperty, 20d));
                theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(0d, 0d, 0d, 0d)));
                theme.Add(new Setter(TemplatedControl.PaddingProperty, new Thickness(2d, 2d, 2d, 2d)));
                // With the 20-unit width, a corner radius of 10 makes the left and right ends
                // fully round.
                theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(10d, 10d, 10d, 10d)));
                theme.Add(new Setter(Layoutable.MarginProperty, new Thickness(0d, 2d, 0d, 2d)));
                // Not focusable, so pressing the button does not take keyboard focus away from the
                // scrolled content.
                theme.Add(new Setter(InputElement.FocusableProperty, false));
                theme.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("PrimaryColor").ProvideValue(serviceProvider)));

                // The nested ":pointerover" style replaces only Background and Foreground while
                // the button is hovered. All other setters stay in force.
                var pointerOver = new Style(x => x.Nesting().Class(":pointerover"));
                pointerOver.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("Background").ProvideValue(serviceProvider)));
                pointerOver.Add(new Setter(TemplatedControl.ForegroundProperty, new DynamicResourceExtension("Text").ProvideValue(serviceProvider)));
                theme.Add(pointerOver);

                return theme;
            }

            // Control theme applied to controls of type ScrollViewer.
            public static unsafe object BuildScrollViewerTheme(IServiceProvider serviceProvider) {
                var theme = new ControlTheme(typeof(ScrollViewer));
                theme.Add(new Setter(TemplatedControl.BackgroundProperty, Brushes.Transparent));
                // FuncControlTemplate calls the builder again for each ScrollViewer, each time
                // with that viewer's own name scope, so no two viewers share template parts.
                theme.Add(new Setter(TemplatedControl.TemplateProperty,
                    new FuncControlTemplate<ScrollViewer>((parent, scope) => BuildScrollViewerTemplate(scope))));

                // This nested style's Template setter takes precedence over the theme's base
                // setter for viewers carrying the "tabViewer" class.
                var tabViewer = new Style(x => x.Nesting().Class("tabViewer"));
                // The template content is produced on demand by
                // XamlBuilders.BuildTabViewerTemplate, using the serviceProvider captured here.
                tabViewer.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((IntPtr)(delegate*<IServiceProvider, object>)&XamlBuilders.BuildTabViewerTemplate, serviceProvider)
                }));
                theme.Add(tabViewer);

                return theme;
            }

            // Template of the ScrollViewer: content with a horizontal and a vertical scroll bar.
            public static Control BuildScrollViewerTemplate(INameScope scope) {
                // Layout is a 2×2 grid. Content fills the star cell (0,0), the horizontal bar sits
                // in the Auto row below it, and the vertical bar sits in the Auto column to its
                // right. The bottom-right cell stays empty.
                var grid = new Grid {
                    ColumnDefinitions = new ColumnDefinitions("*, Auto"),
                    RowDefinitions = new RowDefinitions("*, Auto")
                };

                var presenter = new ScrollContentPresenter();
                grid.Children.Add(presenter);
                presenter.Name = "PART_ContentPresenter";
                // The PART_ names must match the names the ScrollViewer looks up in the scope.
                // Padding and Background are bound from the templated ScrollViewer.
                scope.Register("PART_ContentPresenter", presenter);
                presenter.Bind(ContentPresenter.PaddingProperty, TemplateBind(TemplatedControl.PaddingProperty));
                presenter.Bind(ContentPresenter.BackgroundProperty, TemplateBind(TemplatedControl.BackgroundProperty));

                // Drag gestures scroll only in the directions the presenter reports it can scroll.
                // Inertia follows the presenter's value of ScrollViewer.IsScrollInertiaEnabled.
                var scrollRecognizer = new ScrollGestureRecognizer();
                scrollRecognizer.Bind(ScrollGestureRecognizer.CanHorizontallyScrollProperty,
                    presenter.GetObservable(ScrollContentPresenter.CanHorizontallyScrollProperty));
                scrollRecognizer.Bind(ScrollGestureRecognizer.CanVerticallyScrollProperty,
                    presenter.GetObservable(ScrollContentPresenter.CanVerticallyScrollProperty));
                scrollRecognizer.Bind(ScrollGestureRecognizer.IsScrollInertiaEnabledProperty,
                    presenter.GetObservable(ScrollViewer.IsScrollInertiaEnabledProperty));
                presenter.GestureRecognizers.Add(scrollRecognizer);

                var horizontalScrollBar = new ScrollBar();
                grid.Children.Add(horizontalScrollBar);
                horizontalScrollBar.Name = "PART_HorizontalScrollBar";
                scope.Register("PART_HorizontalScrollBar", horizontalScrollBar);
                // Template priority lets styles or local values set on the bar override its row
                // and orientation.
                horizontalScrollBar.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                horizontalScrollBar.SetValue(ScrollBar.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);

                var verticalScrollBar = new ScrollBar();
                grid.Children.Add(verticalScrollBar);
                verticalScrollBar.Name = "PART_VerticalScrollBar";
                scope.Register("PART_VerticalScrollBar", verticalScrollBar);
                // Column 1 places the vertical bar to the right of the content, in the Auto-width
                // column.
                verticalScrollBar.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
                verticalScrollBar.SetValue(ScrollBar.OrientationProperty, Orientation.Vertical, BindingPriority.Template);

                return grid;
            }
        }
    }
}
