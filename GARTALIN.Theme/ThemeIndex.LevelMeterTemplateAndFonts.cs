/*
 * Builds in code the visual tree for a level meter's control template and supplies the theme's
 * body and heading font families. BuildLevelMeterTemplate lays out a two-row grid: a rounded bar
 * holding a gradient canvas with a mask and a zero-dB marker, a frame border drawn over the bar, a
 * label canvas beneath it, and a dB readout to the right. Named elements are registered in the
 * caller's name scope so the control can resolve them. Theme colors reach each element through
 * BindResource, which follows a resource key from an anchor element.
 */
using GARTALIN.Controls.Level;
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Path = Avalonia.Controls.Shapes.Path;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Styling;


namespace GARTALIN.Theme;

public partial class ThemeIndex : Styles
{
    /// <summary>
    /// Returns the root grid. The name scope receives PART_LevelBar, LevelBar, PART_ZeroDBIndicator
    /// and PART_LevelLabels, each registered right after its Name is set.
    /// </summary>
    private static Control BuildLevelMeterTemplate(LevelMeter meter, INameScope scope)
    {
        var root = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto"),
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
        };
        // Clipping the root keeps the 10000-wide mask rectangle from painting outside the
        // control's bounds.
        root.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);

        // Outer frame holding the gradient bar
        var barBorder = new Border();
        root.Children.Add(barBorder);
        barBorder.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
        barBorder.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
        // Clips the bar's contents, including the oversized mask, to this border's area.
        barBorder.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
        barBorder.SetValue(Decorator.PaddingProperty, new Thickness(0, 0, 0, 0), BindingPriority.Template);
        barBorder.SetValue(Layoutable.MarginProperty, new Thickness(5, 0, 5, 0), BindingPriority.Template);
        barBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        barBorder.SetValue(Layoutable.HeightProperty, 25d, BindingPriority.Template);
        barBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2, 2, 2, 2), BindingPriority.Template);
        BindResource(barBorder, Border.BorderBrushProperty, barBorder, "LightBackground");
        barBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(15, 15, 15, 15), BindingPriority.Template);

        var barGrid = new Grid();
        barBorder.Child = barGrid;

        var levelBarCanvas = new Canvas();
        barGrid.Children.Add(levelBarCanvas);
        levelBarCanvas.Name = "PART_LevelBar";
        // Setting Name alone does not add the element to the template scope, so every named part
        // is also registered explicitly.
        scope.Register("PART_LevelBar", levelBarCanvas);
        levelBarCanvas.SetValue(Visual.ClipToBoundsProperty, true, BindingPriority.Template);
        levelBarCanvas.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);

        var gradient = new LinearGradientBrush();
        var lowStop = new GradientStop();
        // A GradientStop is not a resource host, so the lookup is anchored on levelBarCanvas and
        // resolves from that canvas's position in the tree.
        BindResource(lowStop, GradientStop.ColorProperty, levelBarCanvas, "BarLow");
        lowStop.SetValue(GradientStop.OffsetProperty, 0d, BindingPriority.Template);
        gradient.GradientStops.Add(lowStop);
        var highStop = new GradientStop();
        BindResource(highStop, GradientStop.ColorProperty, levelBarCanvas, "BarHigh");
        highStop.SetValue(GradientStop.OffsetProperty, 1d, BindingPriority.Template);
        gradient.GradientStops.Add(highStop);
        levelBarCanvas.SetValue(Panel.BackgroundProperty, gradient, BindingPriority.Template);

        // Mask that hides the part of the gradient above the current level
        var levelMask = new Rectangle();
        levelBarCanvas.Children.Add(levelMask);
        levelMask.Name = "LevelBar";
        scope.Register("LevelBar", levelMask);
        // The mask is filled with the control's own Background, so the hidden part of the gradient
        // looks like empty track.
        levelMask.Bind(Shape.FillProperty, TemplateBind(TemplatedControl.BackgroundProperty));
        levelMask.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
        // The very wide width means that wherever the left edge lands, the mask still reaches past
        // the right end of any realistic bar.
        levelMask.SetValue(Layoutable.WidthProperty, 10000d, BindingPriority.Template);
        levelMask.SetValue(Layoutable.HeightProperty, 30d, BindingPriority.Template);
        // The left edge follows LevelPosition. For example, a position of 120 leaves gradient x 0
        // to 120 visible and covers everything from 120 rightward.
        levelMask.Bind(Canvas.LeftProperty, TemplateBind(LevelMeter.LevelPositionProperty));

        var zeroDbIndicator = new Path();
        levelBarCanvas.Children.Add(zeroDbIndicator);
        zeroDbIndicator.Name = "PART_ZeroDBIndicator";
        scope.Register("PART_ZeroDBIndicator", zeroDbIndicator);
        BindResource(zeroDbIndicator, Shape.FillProperty, zeroDbIndicator, "LightBackground");
        BindResource(zeroDbIndicator, Shape.StrokeProperty, zeroDbIndicator, "LightBackground");
        zeroDbIndicator.SetValue(Shape.StrokeThicknessProperty, 2d, BindingPriority.Template);
        zeroDbIndicator.SetValue(Path.DataProperty, Geometry.Parse("M 0 0 L 0 20"), BindingPriority.Template);

        // Frame drawn on top of the bar
        var frameBorder = new Border();
        // It shares the bar's grid cell and is added after it, so it renders on top. With no
        // Background set, the bar shows through inside it.
        root.Children.Add(frameBorder);
        frameBorder.SetValue(Grid.RowProperty, 0, BindingPriority.Template);
        frameBorder.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
        frameBorder.SetValue(Layoutable.MarginProperty, new Thickness(5, 0, 5, 0), BindingPriority.Template);
        frameBorder.SetValue(Border.BorderThicknessProperty, new Thickness(2, 2, 2, 2), BindingPriority.Template);
        frameBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(10, 10, 10, 10), BindingPriority.Template);
        BindResource(frameBorder, Border.BorderBrushProperty, frameBorder, "LightBackground");
        frameBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);

        var levelLabels = new Canvas();
        root.Children.Add(levelLabels);
        levelLabels.Name = "PART_LevelLabels";
        scope.Register("PART_LevelLabels", levelLabels);
        levelLabels.SetValue(Grid.RowProperty, 1, BindingPriority.Template);
        levelLabels.SetValue(Grid.ColumnProperty, 0, BindingPriority.Template);
        levelLabels.SetValue(Layoutable.HeightProperty, 30d, BindingPriority.Template);
        levelLabels.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
        // The same 5-unit side margins as the bar keep label x coordinates aligned with positions
        // on the bar.
        levelLabels.SetValue(Layoutable.MarginProperty, new Thickness(5, 0, 5, 0), BindingPriority.Template);

        var dbText = new TextBlock();
        root.Children.Add(dbText);
        // No row is set, so the readout sits in row 0 beside the bar, in the Auto-sized second
        // column.
        dbText.SetValue(Grid.ColumnProperty, 1, BindingPriority.Template);
        dbText.Classes.Add("h3");
        dbText.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
        dbText.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
        dbText.SetValue(Layoutable.HeightProperty, 25d, BindingPriority.Template);
        // The minimum width stops the Auto column, and with it the bar's width, from shifting as
        // the dB text changes length.
        dbText.SetValue(Layoutable.MinWidthProperty, 100d, BindingPriority.Template);
        dbText.SetValue(TextBlock.PaddingProperty, new Thickness(5, 0, 2, 0), BindingPriority.Template);
        dbText.Bind(TextBlock.TextProperty, TemplateBind(LevelMeter.LevelDbStringProperty));
        dbText.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right, BindingPriority.Template);
        dbText.SetValue(Layoutable.MarginProperty, new Thickness(5, 0, 0, 0), BindingPriority.Template);

        return root;
    }

    private static void BindResource(AvaloniaObject target, AvaloniaProperty property, IResourceHost anchor, string key)
    {
        // The ToBrush converter is passed only when the target property is typed IBrush.
        // Properties of other types, such as GradientStop.Color, receive the resource value as it
        // is. The binding follows the resource observable, so it updates when the resource
        // changes.
        target.Bind(property, anchor.GetResourceObservable(key, property.PropertyType == typeof(IBrush) ? ToBrush : null), BindingPriority.Template);
    }

    private static FontFamily BuildBodyFont(Uri baseUri)
    {
        // The part after '#' names the font family to look for among the font files under that
        // assets folder.
        return new FontFamily(baseUri, "avares://GARTALIN.Theme/Fonts/Roboto#Roboto");
    }

    private static FontFamily BuildHeadingFont(Uri baseUri)
    {
        // Resolved the same way as the body font, from a different assets folder and family name.
        return new FontFamily(baseUri, "avares://GARTALIN.Theme/Fonts/Montserrat#Montserrat");
    }
}
