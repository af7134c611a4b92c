using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Headless.XUnit;
using GARTALIN.Controls.Level;

namespace GARTALIN.Controls.Tests;

public class LevelMeterTests
{
    /// <summary>
    /// Range -60..0 dB over the 100-wide bar: -30 maps to 50. Levels outside the range are clamped,
    /// so -90 gives 0 and +12 gives 100.
    /// </summary>
    [AvaloniaTheory]
    [InlineData(-30, 50)]
    [InlineData(-90, 0)]
    [InlineData(12, 100)]
    public void Bar_position_follows_the_level_within_the_range(double level, double expected)
    {
        // The bar part is half the meter's width; the position is measured along the bar.
        var meter = new LevelMeter
        {
            Width = 200, MinLevelDB = -60, MaxLevelDB = 0,
            Template = new FuncControlTemplate<LevelMeter>((_, scope) => new Canvas { Name = "PART_LevelBar", Width = 100, Height = 10 }.RegisterInNameScope(scope)),
        };
        // The meter must be shown so its template is applied and the bar has a measured width.
        var window = new Window { Width = 300, Height = 100, Content = meter };
        window.Show();

        meter.Level = level;

        Assert.Equal(expected, meter.LevelPosition, 6);
    }
}
