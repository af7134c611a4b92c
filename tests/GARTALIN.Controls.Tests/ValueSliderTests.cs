/*
 * Exercises ValueSlider's value handling in three ways: the log-scale mapping between Value and
 * the ScaledValue the track uses, the formatting of ValueString, and typing a value into the input
 * box. The constructor sets the invariant culture for each test instance, so expected strings
 * always use a dot as the decimal point.
 */
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;

namespace GARTALIN.Controls.Tests;

public class ValueSliderTests
{
    public ValueSliderTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

    [AvaloniaFact]
    public void Log_scale_maps_value_to_scaled_value_and_back()
    {
        // With log scale on, each scaled value is the raw value raised to LogScaleExponent. For
        // example, 1000^0.05 is about 1.4125 and 20^0.05 about 1.1616.
        var slider = new ValueSlider { Minimum = 20, Maximum = 20000, UseLogScale = true, LogScaleExponent = 0.05, Value = 1000, DecimalPlaces = 1, UnitPostFix = "Hz" };

        Assert.Equal(Math.Pow(20, 0.05), slider.ScaledMinimum, 9);
        Assert.Equal(Math.Pow(20000, 0.05), slider.ScaledMaximum, 9);
        Assert.Equal(Math.Pow(1000, 0.05), slider.ScaledValue, 9);
        Assert.Equal("1000.0Hz", slider.ValueString);

        // The track writes ScaledValue when the thumb moves.
        slider.ScaledValue = Math.Pow(5000, 0.05);
        // Writing ScaledValue is inverted back into Value, so 5000^0.05 gives 5000 again to six
        // places, and the string follows it.
        Assert.Equal(5000, slider.Value, 6);
        Assert.Equal("5000.0Hz", slider.ValueString);
    }

    [AvaloniaTheory]
    [InlineData(2.5, false, "2.50s")]
    [InlineData(0.015, true, "15.00ms")]
    public void ValueString_uses_decimals_unit_and_fractional_postfix(double value, bool fractional, string expected)
    {
        // As the expected strings show, with the fractional postfix 0.015 s is shown as 15.00ms.
        // The value is scaled by 1000 and the unit gets an "m" prefix, still with two decimal
        // places.
        var slider = new ValueSlider { Minimum = 0.015, Maximum = 6, DecimalPlaces = 2, UnitPostFix = "s", UnitUseFractionalPostfix = fractional, Value = value };

        Assert.Equal(expected, slider.ValueString);
    }

    [AvaloniaFact]
    public void Typed_value_in_the_input_box_sets_value()
    {
        // A bare template holding only the two named parts puts the value text at the top-left
        // corner, where the mouse press lands. Its transparent rather than null background lets it
        // receive that press.
        var slider = new ValueSlider
        {
            Minimum = -12, Maximum = 12, DecimalPlaces = 1,
            Template = new FuncControlTemplate<ValueSlider>((_, scope) => new StackPanel
            {
                Children =
                {
                    new TextBlock { Name = "PART_ValueText", Text = "0.0dB", Background = Brushes.Transparent }.RegisterInNameScope(scope),
                    new TextBox { Name = "PART_ValueInput" }.RegisterInNameScope(scope),
                },
            }),
        };
        var window = new Window { Width = 300, Height = 200, Content = slider };
        window.Show();

        // The press on the value text opens the input box. The typed text then commits -4.5 on
        // Enter, and the box closes again.
        window.MouseDown(new Point(3, 3), MouseButton.Left);
        Assert.True(slider.ShowValueInputBox);
        window.KeyTextInput("-4.5");
        window.KeyPress(Key.Enter, RawInputModifiers.None, PhysicalKey.Enter, "");

        Assert.Equal(-4.5, slider.Value);
        Assert.False(slider.ShowValueInputBox);
    }
}
