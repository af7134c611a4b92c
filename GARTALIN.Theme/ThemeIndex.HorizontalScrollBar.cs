/*
 * Builds in code the visual tree of a horizontal scroll bar template: a rounded dark border around
 * a three-column grid with a left arrow button, a Track and a right arrow button. Each part is
 * registered in the given name scope so the templated ScrollBar can find its PART_ buttons and the
 * thumb by name. The Track takes its range, viewport and orientation from the scroll bar, and its
 * value two-way, so dragging the thumb writes the scroll position back.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Material.Icons;
using Material.Icons.Avalonia;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    private static Control BuildHorizontalScrollBarTemplate(INameScope nameScope)
    {
        var border = new Border();
        // The indexer with ! binds the background to a dynamic resource, so it follows later
        // changes to that resource.
        border[!Border.BackgroundProperty] = new DynamicResourceExtension("DarkBackground");
        border.SetValue(Border.CornerRadiusProperty, new CornerRadius(10), BindingPriority.Template);

        var grid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto")
        };
        border.Child = grid;

        var lineUpButton = new RepeatButton { Name = "PART_LineUpButton" };
        nameScope.Register("PART_LineUpButton", lineUpButton);
        lineUpButton.Classes.Add("repeat");
        // Values are set at Template priority, so local values set on the part still override
        // them.
        lineUpButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
        // Only the outer corners are rounded, matching the border's radius of 10; the right button
        // mirrors this with (0, 10, 10, 0).
        lineUpButton.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(10, 0, 0, 10), BindingPriority.Template);
        lineUpButton.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
        lineUpButton.Content = CreateArrowIcon(MaterialIconKind.ChevronLeft);
        grid.Children.Add(lineUpButton);

        var track = new Track();
        grid.Children.Add(track);
        track.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        // Not reversed, so a larger Value places the thumb further right, between Minimum at the
        // left and Maximum at the right.
        track.SetValue(Track.IsDirectionReversedProperty, false, BindingPriority.Template);
        track[!Track.MaximumProperty] = new TemplateBinding(RangeBase.MaximumProperty);
        track[!Track.MinimumProperty] = new TemplateBinding(RangeBase.MinimumProperty);
        track[!Track.OrientationProperty] = new TemplateBinding(ScrollBar.OrientationProperty);
        track[!Track.ViewportSizeProperty] = new TemplateBinding(ScrollBar.ViewportSizeProperty);
        // Reads the ScrollViewer attached property from the templated scroll bar to decide whether
        // thumb drags update the value only on release.
        track[!Track.DeferThumbDragProperty] = new TemplateBinding(ScrollViewer.IsDeferredScrollingEnabledProperty);
        track[!Track.ValueProperty] = new TemplateBinding(RangeBase.ValueProperty) { Mode = BindingMode.TwoWay };

        var pageUpButton = new RepeatButton { Name = "PART_PageUpButton" };
        nameScope.Register("PART_PageUpButton", pageUpButton);
        pageUpButton.Classes.Add("repeattrack");
        pageUpButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
        // The page buttons are not grid children; the Track hosts them and sizes them to fill the
        // space left and right of the thumb.
        track.SetValue(Track.DecreaseButtonProperty, pageUpButton, BindingPriority.Template);

        var pageDownButton = new RepeatButton { Name = "PART_PageDownButton" };
        nameScope.Register("PART_PageDownButton", pageDownButton);
        pageDownButton.Classes.Add("repeattrack");
        pageDownButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
        track.SetValue(Track.IncreaseButtonProperty, pageDownButton, BindingPriority.Template);

        var thumb = new Thumb { Name = "thumb" };
        nameScope.Register("thumb", thumb);
        track.Thumb = thumb;

        var lineDownButton = new RepeatButton { Name = "PART_LineDownButton" };
        nameScope.Register("PART_LineDownButton", lineDownButton);
        lineDownButton.Classes.Add("repeat");
        lineDownButton.SetValue(InputElement.FocusableProperty, false, BindingPriority.Template);
        lineDownButton.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(0, 10, 10, 0), BindingPriority.Template);
        lineDownButton.SetValue(Grid.ColumnProperty, 2, BindingPriority.Template);
        lineDownButton.Content = CreateArrowIcon(MaterialIconKind.ChevronRight);
        grid.Children.Add(lineDownButton);

        return border;
    }

    private static MaterialIcon CreateArrowIcon(MaterialIconKind kind)
    {
        var icon = new MaterialIcon();
        icon.SetValue(MaterialIcon.KindProperty, kind, BindingPriority.Template);
        // A margin of -5 on every side lets the chevron spread 5 units past each edge of the
        // button's content area.
        icon.SetValue(Layoutable.MarginProperty, new Thickness(-5), BindingPriority.Template);
        icon[!TemplatedControl.ForegroundProperty] = new DynamicResourceExtension("PrimaryColor");
        return icon;
    }
}
