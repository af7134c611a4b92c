/*
 * Builds in code the control template for a ValueSlider: a grid holding a horizontal track with a
 * thumb, a tick bar above and below it, and a value readout at the right. BuildValueSliderTemplate
 * creates each part, registers the named parts in the template's name scope, and places them by
 * grid row and column. The track's fill and the tick bars follow the slider's properties through
 * template bindings, and their colours follow theme resources through resource observables. The
 * tick bars come from BuildValueSliderTickBar, and the thumb's look comes from
 * BuildValueSliderThumb.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using GARTALIN.Controls;

namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    private static Control BuildValueSliderTemplate(INameScope scope)
    {
        var grid = new Grid();

        // Rows are top ticks, track and bottom ticks; the middle row's MinHeight of 20 keeps room
        // for the track even when both tick bars are hidden.
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto, MinHeight = 20 });
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        // The track and both tick bars all sit in the star column 1, so they stretch together and
        // stay aligned. Column 3 is a fixed 80 px cell shared by the value text and the value
        // input.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Pixel) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Pixel) });

        // The negative margins (-12 on the track side) let each 6 px tick bar reach into the track
        // row, so ticks sit right against the track instead of at the far edge of their own row.
        grid.Children.Add(BuildValueSliderTickBar(0, new Thickness(6, 0, 6, -12), TickBarPlacement.Bottom));
        grid.Children.Add(BuildValueSliderTickBar(2, new Thickness(6, -12, 6, 0), TickBarPlacement.Top));

        // Added before the track, so it draws underneath it in the same cell. It is 16 px high
        // against the 14 px buttons, which leaves a rim around the fill.
        var trackBackground = new Border { Name = "TrackBackground" };
        grid.Children.Add(trackBackground);
        scope.Register("TrackBackground", trackBackground);
        trackBackground.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        trackBackground.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        trackBackground.SetValue(Layoutable.HeightProperty, 16d, BindingPriority.Template);
        trackBackground.SetValue(Layoutable.MarginProperty, new Thickness(8, 0, 8, 0), BindingPriority.Template);

        var track = new Track { Name = "PART_Track" };
        grid.Children.Add(track);
        scope.Register("PART_Track", track);
        track.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        track.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        track.SetValue(Track.OrientationProperty, Orientation.Horizontal, BindingPriority.Template);

        // The Track places the decrease button on the thumb's left, so its highlight colour marks
        // the part of the range already covered. The 6 px right margin leaves a gap beside the
        // thumb, and only the outer corners are rounded.
        var decreaseButton = new RepeatButton { Name = "PART_DecreaseButton" };
        track.SetValue(Track.DecreaseButtonProperty, decreaseButton, BindingPriority.Template);
        scope.Register("PART_DecreaseButton", decreaseButton);
        decreaseButton.SetValue(Layoutable.HeightProperty, 14d, BindingPriority.Template);
        // The brush comes from a resource observable converted by ToBrush, so it changes when the
        // resource changes rather than being read once.
        decreaseButton.Bind(TemplatedControl.BackgroundProperty, decreaseButton.GetResourceObservable("TextHighlight", ToBrush), BindingPriority.Template);
        decreaseButton.SetValue(Layoutable.MarginProperty, new Thickness(0, 0, 6, 0), BindingPriority.Template);
        decreaseButton.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0), BindingPriority.Template);
        decreaseButton.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(8, 0, 0, 8), BindingPriority.Template);

        // This button mirrors the decrease button on the thumb's right, with the lighter
        // background, a left gap and rounded right corners.
        var increaseButton = new RepeatButton { Name = "PART_IncreaseButton" };
        track.SetValue(Track.IncreaseButtonProperty, increaseButton, BindingPriority.Template);
        scope.Register("PART_IncreaseButton", increaseButton);
        increaseButton.SetValue(Layoutable.HeightProperty, 14d, BindingPriority.Template);
        increaseButton.Bind(TemplatedControl.BackgroundProperty, increaseButton.GetResourceObservable("LightBackground", ToBrush), BindingPriority.Template);
        increaseButton.SetValue(Layoutable.MarginProperty, new Thickness(6, 0, 0, 0), BindingPriority.Template);
        increaseButton.SetValue(TemplatedControl.CornerRadiusProperty, new CornerRadius(0, 8, 8, 0), BindingPriority.Template);
        increaseButton.SetValue(TemplatedControl.BorderThicknessProperty, new Thickness(0), BindingPriority.Template);

        var thumb = new Thumb { Name = "thumb" };
        track.Thumb = thumb;
        scope.Register("thumb", thumb);
        // The thumb's template is a FuncControlTemplate, so the thumb parts are built each time
        // the template is applied and registered in the thumb's own name scope.
        thumb.SetValue(
            TemplatedControl.TemplateProperty,
            new FuncControlTemplate((parent, thumbScope) => BuildValueSliderThumb(thumbScope)),
            BindingPriority.Template);

        // Shows the slider's ValueString, right-aligned. It shares its cell with the value input.
        var valueText = new TextBlock { Name = "PART_ValueText" };
        grid.Children.Add(valueText);
        valueText.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        valueText.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
        scope.Register("PART_ValueText", valueText);
        valueText.Classes.Add("h3");
        valueText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        valueText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        valueText.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right, BindingPriority.Template);
        valueText.SetValue(Layoutable.MarginProperty, new Thickness(10, 0, 0, 0), BindingPriority.Template);
        valueText.SetValue(TextBlock.PaddingProperty, new Thickness(0, 0, 2, 0), BindingPriority.Template);
        valueText.Bind(TextBlock.TextProperty, TemplateBind(ValueSlider.ValueStringProperty));

        // The input is added after the text, so when ShowValueInputBox makes it visible it draws
        // over the text in the same cell.
        var valueInput = new TextBox { Name = "PART_ValueInput" };
        grid.Children.Add(valueInput);
        valueInput.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        valueInput.SetValue(Grid.ColumnProperty, 3, BindingPriority.Template);
        scope.Register("PART_ValueInput", valueInput);
        valueInput.Classes.Add("valueInput");
        valueInput.SetValue(TextBox.TextAlignmentProperty, TextAlignment.Center, BindingPriority.Template);
        valueInput.Bind(Visual.IsVisibleProperty, TemplateBind(ValueSlider.ShowValueInputBoxProperty));
        valueInput.SetValue(Layoutable.MarginProperty, new Thickness(10, 0, 0, 0), BindingPriority.Template);
        valueInput.SetValue(TemplatedControl.PaddingProperty, new Thickness(0, 0, 2, 0), BindingPriority.Template);

        return grid;
    }

    /// <summary>
    /// Builds one tick bar for the given row; the two call sites differ only in row, margin and
    /// placement. Minimum, maximum and ticks bind to the slider's scaled values, while
    /// TickFrequency binds directly. The bar shows only while ShowTicks is true.
    /// </summary>
    private static TickBar BuildValueSliderTickBar(int row, Thickness margin, TickBarPlacement placement)
    {
        var tickBar = new TickBar();
        tickBar.SetValue(Grid.RowProperty, row, BindingPriority.Template);
        tickBar.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        tickBar.Bind(TickBar.TicksProperty, TemplateBind(ValueSlider.ScaledTicksProperty));
        tickBar.Bind(TickBar.TickFrequencyProperty, TemplateBind(ValueSlider.TickFrequencyProperty));
        tickBar.Bind(TickBar.MinimumProperty, TemplateBind(ValueSlider.ScaledMinimumProperty));
        tickBar.Bind(TickBar.MaximumProperty, TemplateBind(ValueSlider.ScaledMaximumProperty));
        tickBar.SetValue(Layoutable.MarginProperty, margin, BindingPriority.Template);
        tickBar.Bind(Visual.IsVisibleProperty, TemplateBind(ValueSlider.ShowTicksProperty));
        tickBar.SetValue(Layoutable.HeightProperty, 6d, BindingPriority.Template);
        tickBar.Bind(TickBar.FillProperty, tickBar.GetResourceObservable("Text", ToBrush), BindingPriority.Template);
        tickBar.SetValue(TickBar.PlacementProperty, placement, BindingPriority.Template);
        return tickBar;
    }
}
