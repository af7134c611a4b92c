/*
 * Builds, in code, the control templates for a vertical scroll bar and its thumb, each taking the
 * name scope the created parts are registered in. The scroll bar template is a rounded dark border
 * around a three-row grid: a line-up button on top, a stretching track in the middle and a
 * line-down button at the bottom. The track reads range, viewport and orientation from the
 * templated scroll bar and writes its value back, so dragging the thumb scrolls. The thumb
 * template is a padded border that takes its background and corner radius from the thumb itself.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Styling;
using Material.Icons.Avalonia;
using Material.Icons;

namespace GARTALIN.Theme
{
    public partial class ThemeIndex : Styles
    {
        private partial class TemplateBuilders
        {
            public static Control BuildVerticalScrollBarTemplate(INameScope nameScope)
            {
                Border border = new Border();
                // GetResourceObservable re-reads the resource when it changes, so a theme swap
                // recolours the bar without rebuilding the template.
                border.Bind(Border.BackgroundProperty, border.GetResourceObservable("DarkBackground", ToBrush), BindingPriority.Template);
                border.SetValue(Border.CornerRadiusProperty, new CornerRadius(10.0, 10.0, 10.0, 10.0), BindingPriority.Template);
                Grid grid = new Grid();
                // Auto rows size to the arrow buttons and the star row gives all remaining height
                // to the track.
                grid.RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(new GridLength(1.0, GridUnitType.Star)),
                    new RowDefinition(GridLength.Auto)
                };
                border.Child = grid;

                RepeatButton lineUpButton = new RepeatButton();
                lineUpButton.Name = "PART_LineUpButton";
                // Registering under the PART_ names is what lets the scroll bar find these buttons
                // and wire their clicks to line scrolling.
                nameScope.Register("PART_LineUpButton", lineUpButton);
                lineUpButton.Classes.Add("repeat");
                // Not focusable, so clicking an arrow leaves keyboard focus on the scrolled
                // content.
                lineUpButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                // Only the top corners are rounded, matching the 10-unit radius of the enclosing
                // border; the line-down button mirrors this at the bottom.
                lineUpButton.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(10.0, 10.0, 0.0, 0.0), BindingPriority.Template);
                lineUpButton.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
                MaterialIcon upIcon = new MaterialIcon();
                upIcon.SetValue(MaterialIcon.KindProperty, MaterialIconKind.KeyboardArrowUp, BindingPriority.Template);
                // A negative margin of 5 on every side lets the icon grow past the button's
                // content area instead of being squeezed by its padding.
                upIcon.SetValue(Layoutable.MarginProperty, new Thickness(-5.0, -5.0, -5.0, -5.0), BindingPriority.Template);
                upIcon.Bind(TemplatedControl.ForegroundProperty, upIcon.GetResourceObservable("PrimaryColor", ToBrush), BindingPriority.Template);
                lineUpButton.Content = upIcon;

                Track track = new Track();
                track.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
                // Reversing direction places the decrease (page-up) button above the thumb, next
                // to the line-up arrow.
                track.SetValue(Track.IsDirectionReversedProperty, true, BindingPriority.Template);
                track.Bind(Track.MaximumProperty, (IBinding)new TemplateBinding(RangeBase.MaximumProperty).ProvideValue());
                track.Bind(Track.MinimumProperty, (IBinding)new TemplateBinding(RangeBase.MinimumProperty).ProvideValue());
                track.Bind(Track.OrientationProperty, (IBinding)new TemplateBinding(ScrollBar.OrientationProperty).ProvideValue());
                track.Bind(Track.ViewportSizeProperty, (IBinding)new TemplateBinding(ScrollBar.ViewportSizeProperty).ProvideValue());
                // Binds to the attached deferred-scrolling flag, so the thumb can defer value
                // updates until the drag ends when the scroll viewer asks for it.
                track.Bind(Track.DeferThumbDragProperty, (IBinding)new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty).ProvideValue());
                // TwoWay is needed because the track changes Value when the thumb is dragged; a
                // one-way binding would move the thumb without scrolling.
                track.Bind(Track.ValueProperty, (IBinding)new TemplateBinding(RangeBase.ValueProperty)
                {
                    Mode = BindingMode.TwoWay
                }.ProvideValue());
                RepeatButton pageUpButton = new RepeatButton();
                // Assigning the button as the track's decrease button lets the track size and
                // place it in the space before the thumb.
                track.SetValue(Track.DecreaseButtonProperty, pageUpButton, BindingPriority.Template);
                pageUpButton.Name = "PART_PageUpButton";
                nameScope.Register("PART_PageUpButton", pageUpButton);
                // The repeattrack class lets styles draw the page areas differently from the arrow
                // buttons, which use the repeat class.
                pageUpButton.Classes.Add("repeattrack");
                pageUpButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                RepeatButton pageDownButton = new RepeatButton();
                track.SetValue(Track.IncreaseButtonProperty, pageDownButton, BindingPriority.Template);
                pageDownButton.Name = "PART_PageDownButton";
                nameScope.Register("PART_PageDownButton", pageDownButton);
                pageDownButton.Classes.Add("repeattrack");
                pageDownButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                Thumb thumb = new Thumb();
                track.Thumb = thumb;
                thumb.Name = "thumb";
                nameScope.Register("thumb", thumb);

                RepeatButton lineDownButton = new RepeatButton();
                lineDownButton.Name = "PART_LineDownButton";
                nameScope.Register("PART_LineDownButton", lineDownButton);
                lineDownButton.Classes.Add("repeat");
                lineDownButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
                lineDownButton.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(0.0, 0.0, 10.0, 10.0), BindingPriority.Template);
                lineDownButton.SetValue(Grid.RowProperty, 2, BindingPriority.Template);
                MaterialIcon downIcon = new MaterialIcon();
                downIcon.SetValue(MaterialIcon.KindProperty, MaterialIconKind.KeyboardArrowDown, BindingPriority.Template);
                downIcon.SetValue(Layoutable.MarginProperty, new Thickness(-5.0, -5.0, -5.0, -5.0), BindingPriority.Template);
                downIcon.Bind(TemplatedControl.ForegroundProperty, downIcon.GetResourceObservable("PrimaryColor", ToBrush), BindingPriority.Template);
                lineDownButton.Content = downIcon;

                // Adding in this order keeps the arrows and track in document order; the rows set
                // above decide their placement.
                grid.Children.AddRange(new Control[] { lineUpButton, track, lineDownButton });
                return border;
            }

            public static Control BuildThumbTemplate(INameScope nameScope)
            {
                Border border = new Border();
                border.Bind(Border.BackgroundProperty, (IBinding)new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                // The 2-unit margin insets the thumb from the track edges so the track shows
                // around it.
                border.SetValue(Layoutable.MarginProperty, new Thickness(2.0, 2.0, 2.0, 2.0), BindingPriority.Template);
                // Taking corner radius and background from the thumb lets styles on the thumb
                // control its look.
                border.Bind(Border.CornerRadiusProperty, (IBinding)new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                return border;
            }
        }
    }
}
