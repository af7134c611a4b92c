/*
 * Renders one window holding every control the theme styles, plus a dialog and a toast, in a
 * headless app, and checks that nothing logged a warning. A private log sink replaces Logger.Sink
 * at the start and collects warnings and errors, so a style, binding or layout failure anywhere in
 * the run fails the test at the end. The window is shown, the dialog and toast are queued and the
 * UI queue is run. Popups are then opened and the queue run again before a frame is captured.
 * ShownTexts then reads back which texts actually ended up visible inside the dialog and the
 * toast.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Layout;
using Avalonia.Logging;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GARTALIN.Controls;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Controls.Level;
using GARTALIN.Controls.Toasts;
using Material.Icons;

namespace GARTALIN.Theme.Tests;

public class ThemeTests
{
    /// <summary>
    /// Collects each message at Warning or above as "area: template" text, with any property values
    /// appended comma-separated, so the test can assert afterwards that none arrived.
    /// </summary>
    private sealed class WarningSink : ILogSink
    {
        public List<string> Messages { get; } = new();
        /// <summary>
        /// Lower levels are filtered out here, so Information and Debug messages never reach
        /// Messages.
        /// </summary>
        public bool IsEnabled(LogEventLevel level, string area) => level >= LogEventLevel.Warning;
        public void Log(LogEventLevel level, string area, object? source, string messageTemplate) => Messages.Add($"{area}: {messageTemplate}");
        public void Log(LogEventLevel level, string area, object? source, string messageTemplate, params object?[] propertyValues) =>
            Messages.Add($"{area}: {messageTemplate} {string.Join(", ", propertyValues)}");
    }

    [AvaloniaFact]
    public void Every_themed_control_lays_out_and_renders_with_no_error_and_dialog_and_toast_show_their_text()
    {
        var sink = new WarningSink();
        // Logger.Sink is process-wide: from here on, warnings raised while this test builds, lays
        // out and draws the controls are recorded.
        Logger.Sink = sink;
        // Single fails if the app's Styles hold no ThemeIndex or more than one.
        var theme = Application.Current!.Styles.OfType<ThemeIndex>().Single();
        // Every key the theme registers resolves to a real theme or resource (a null would hide SimpleTheme's).
        Assert.All(theme.Resources.Keys, key => Assert.NotNull(Application.Current.FindResource(key)));

        var dialogs = new DialogManager();
        var toasts = new ToastManager();
        var h1 = new TextBlock { Text = "Heading", Classes = { "h1" } };
        var button = new Button { Content = "Tip" };
        ToolTip.SetTip(button, "A tip");
        var slider = new ValueSlider { Width = 300, Minimum = 0, Maximum = 10, Value = 4, ShowTicks = true, Ticks = new AvaloniaList<double> { 0, 5, 10 } };
        // A 300 by 300 content in a 100 by 60 viewer overflows both ways, so the scroll bars and
        // their thumbs are laid out.
        var scroll = new ScrollViewer { Width = 100, Height = 60, HorizontalScrollBarVisibility = ScrollBarVisibility.Visible, Content = new Border { Width = 300, Height = 300 } };
        var combo = new ComboBox { ItemsSource = new[] { "One", "Two" }, SelectedIndex = 0 };
        var controls = new WrapPanel { Width = 1400 };
        controls.Children.AddRange(new Control[]
        {
            h1, new TextBlock { Text = "Title", Classes = { "title" } }, new TextBlock { Text = "h2", Classes = { "h2" } },
            new TextBlock { Text = "h3", Classes = { "h3", "dark" } }, new TextBlock { Text = "-6", Classes = { "levelbarlabel" } },
            new TextBox { Text = "Text" }, button, new Button { Content = "Primary", Classes = { "Primary" } },
            new Button { Content = "Outlined", Classes = { "Outlined" } }, new Button { Content = "Subtle", Classes = { "Subtle" } },
            new RadioButton { Content = "Radio", IsChecked = true }, new CheckBox { Content = "Check", IsChecked = true },
            new ToggleSwitch { Content = "Default", IsChecked = true }, new ToggleSwitch { Content = "Dip", Classes = { "dipswitch" } },
            new ToggleSwitch { Content = "Mode", OnContent = "On", OffContent = "Off", Classes = { "mode" } },
            new ToggleSwitch { Content = "Enable", IsChecked = true, Classes = { "enable" } }, new ToggleButton { Content = "Toggle" },
            scroll,
            new ListBox { ItemsSource = new[] { "A", "B" }, SelectedIndex = 0 }, combo, new NumericUpDown { Value = 3 },
            new Expander { Header = "Expander", Content = "Inside", IsExpanded = true },
            new TabControl { ItemsSource = new[] { new TabItem { Header = "Tab 1", Content = "First" }, new TabItem { Header = "Tab 2" } } },
            new SplitView { IsPaneOpen = true, Pane = "Pane", Content = "Content", Width = 300, Height = 60 },
            new LevelMeter { Width = 300, MinLevelDB = -60, MaxLevelDB = 0, Level = -12, IndicatorLabels = new[] { -60d, -30d, 0d }, LevelDbUnitString = "dB" },
            slider,
            new Border { Classes = { "panel" }, Child = new Border { Classes = { "content" }, Width = 20, Height = 20 } },
        });
        // The Panel stacks the controls, the dialog host and the toast host in one cell, so the
        // dialog and toast draw over the controls.
        var window = new Window
        {
            Width = 1400, Height = 1000,
            Content = new Panel { Children = { controls, new DialogHost { Manager = dialogs }, new ToastHost { Manager = toasts } } }
        };
        window.Show();

        var dialog = (Dialog)DialogBuilder.Create(dialogs).SetTitle("Dialog title").SetContent("Dialog content")
            .AddActionButton("OK", _ => { }, true, "Primary").Build();
        dialogs.TryShowDialog(dialog);
        var toast = (Toast)ToastBuilder.Create(toasts).SetTitle("Toast title").SetContent("Toast content").SetIcon(MaterialIconKind.Information).Build();
        toasts.Queue(toast);
        // Lets the queued dialog and toast show before any popup is opened.
        Dispatcher.UIThread.RunJobs();
        // Opening the drop-down and the tooltip applies their popup templates too, so those styles
        // are covered by the render and by the warning check.
        combo.IsDropDownOpen = true;
        ToolTip.SetIsOpen(button, true);
        Dispatcher.UIThread.RunJobs();
        // With headless drawing off, capturing a frame runs real glyph layout and drawing, not
        // just measurement.
        Assert.NotNull(window.CaptureRenderedFrame());

        // Any warning logged between setting the sink and this point fails the test.
        Assert.Empty(sink.Messages);
        // Brushes bound to the theme's colour resources get a brush, not null.
        Assert.NotNull(slider.GetVisualDescendants().OfType<RepeatButton>().First(b => b.Name == "PART_DecreaseButton").Background);
        // Scrolled to the start, the horizontal thumb sits at the left end of its bar.
        Assert.True(scroll.GetVisualDescendants().OfType<Thumb>().First(t => t.FindAncestorOfType<ScrollBar>()!.Orientation == Orientation.Horizontal).Bounds.X < 10);
        // xUnit's Subset checks that the second set lies within the first, so each expected string
        // must be among the visible texts, which may hold more.
        Assert.Subset(ShownTexts(dialog), new HashSet<string> { "Dialog title", "Dialog content", "OK" });
        Assert.Subset(ShownTexts(toast), new HashSet<string> { "Toast title", "Toast content" });
        // Headings are drawn in the theme's own Montserrat, at their weight.
        Assert.True(FontManager.Current.TryGetGlyphTypeface(new Typeface(h1.FontFamily, h1.FontStyle, h1.FontWeight), out var face));
        Assert.StartsWith("Montserrat", face.FamilyName);
        Assert.Equal(FontWeight.SemiBold, face.Weight);
    }

    /// <summary>
    /// Collects the distinct texts of TextBlocks that are effectively visible and laid out wider
    /// than zero; a hidden or collapsed text does not count.
    /// </summary>
    private static HashSet<string> ShownTexts(Visual root) => root.GetVisualDescendants().OfType<TextBlock>()
        .Where(t => t.IsEffectivelyVisible && t.Bounds.Width > 0 && t.Text != null).Select(t => t.Text!).ToHashSet();
}
