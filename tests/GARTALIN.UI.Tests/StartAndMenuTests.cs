/*
 * Drives the program's main window with pointer input on the headless platform. The start screen
 * lists the simulated unit, and Connect opens the menu or the update screen depending on its
 * firmware. The menu's radio buttons switch panels, and disconnecting or removing the unit returns
 * to the start screen. Error reports become toasts or a dialog. DialogSession supplies Window and
 * Vm; Click, WaitFor and Find here also run layout, because hit testing and visibility rely on
 * current bounds.
 */
using System.Diagnostics;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GARTALIN.Controls.Toasts;
using GARTALIN.Core;
using GARTALIN.Helpers;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels;
using GARTALIN.UI.Views;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.UI.Tests;

public class StartAndMenuTests() : DialogSession(withViewModel: true)
{
    /// <summary>
    /// Queued work and layout run first so Bounds and TranslatePoint are current. The press and
    /// release land on the control's centre in window coordinates, and then work and layout run
    /// again so the click's effects are in place.
    /// </summary>
    private void Click(Control control)
    {
        Dispatcher.UIThread.RunJobs();
        Window.UpdateLayout();
        var centre = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), Window)!.Value;
        Window.MouseDown(centre, MouseButton.Left);
        Window.MouseUp(centre, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        Window.UpdateLayout();
    }

    /// <summary>
    /// Runs the UI thread's queue and layout until the condition holds (the USB monitor's reports
    /// arrive through the queue).
    /// </summary>
    private new void WaitFor(Func<bool> condition)
    {
        var sw = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(sw.ElapsedMilliseconds < 5000, "Condition not met in time.");
            Dispatcher.UIThread.RunJobs();
            Window.UpdateLayout();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Returns the first effectively visible control of type T in the window that passes match, or
    /// any visible one when match is null. It throws when none is found.
    /// </summary>
    private T Find<T>(Func<T, bool>? match = null) where T : Control =>
        Window.GetVisualDescendants().OfType<T>().First(c => c.IsEffectivelyVisible && (match?.Invoke(c) ?? true));

    /// <summary>
    /// Matches text either in a TextBlock of the button's template or in plain string content.
    /// </summary>
    private static bool ShowsText(Button b, string text) =>
        b.GetVisualDescendants().OfType<TextBlock>().Any(t => t.Text == text) || b.Content as string == text;

    private void ConnectStandInUnit()
    {
        Assert.IsType<StartView>(Vm!.MainView);
        // The device list fills in from the USB monitor through the dispatcher, so the test waits
        // for a visible item before clicking it.
        WaitFor(() => Window.GetVisualDescendants().OfType<ListBoxItem>().Any(i => i.IsEffectivelyVisible));
        Click(Find<ListBoxItem>());
        Click(Find<Button>(b => ShowsText(b, "Connect to device")));
    }

    [AvaloniaTheory]
    [InlineData("0.14", typeof(MenuView))]
    [InlineData("0.12", typeof(UpdateRequiredView))]
    public void Start_screen_lists_the_unit_and_Connect_opens_its_screen(string firmware, Type expected)
    {
        // Firmware 0.14 reaches the menu, while 0.12 is sent to UpdateRequiredView.
        SimulatedUnit.Firmware = Version.Parse(firmware);

        ConnectStandInUnit();

        Assert.Contains(SimulatedUnit.Serial, DeviceManager.Instance.AvailableDevices[0].ToString());
        Assert.IsType(expected, Vm!.MainView);
    }

    [AvaloniaFact]
    public void Demo_opens_the_menu_and_each_menu_button_shows_its_panel()
    {
        Click(Find<Button>(b => ShowsText(b, "Demo")));
        var menu = Assert.IsType<MenuView>(Vm!.MainView);
        var menuVm = (MenuViewModel)menu.DataContext!;

        string[] expected = ["HomePanel", "InputPanel", "ZonePanel", "OutputPanel", "DebugPanel", "SettingsPanel", "AboutPanel"];
        var buttons = menu.GetVisualDescendants().OfType<RadioButton>().ToList();
        var shown = new List<string>();
        foreach (var button in buttons.Where(b => b.IsVisible))
        {
            Click(button);
            // The click switches CurrentView, and the name is only read once the new panel is
            // attached to the visual tree.
            WaitFor(() => menuVm.CurrentView.IsAttachedToVisualTree());
            shown.Add(menuVm.CurrentView.GetType().Name);
        }

        // DebugPanel is expected only when Constants.IS_DEBUG is set; only visible buttons are
        // clicked.
        Assert.Equal(expected.Where(p => p != "DebugPanel" || Constants.IS_DEBUG), shown);
    }

    [AvaloniaTheory]
    [InlineData(false)]
    [InlineData(true)]
    public void Disconnect_or_a_unit_that_leaves_returns_to_the_start_screen(bool unplug)
    {
        ConnectStandInUnit();
        Assert.IsType<MenuView>(Vm!.MainView);

        if (unplug)
            SimulatedUnit.Present = false;
        else
            Click(Find<Button>(b => ShowsText(b, "Disconnect")));

        WaitFor(() => Vm!.MainView is StartView);
        Assert.Null(DeviceManager.Instance.CurrentDevice);
    }

    [AvaloniaTheory]
    [InlineData(ErrorSeverity.Minor)]
    [InlineData(ErrorSeverity.Fatal)]
    public void Error_report_shows_a_toast_or_for_fatal_the_error_dialog(ErrorSeverity severity)
    {
        ErrorManager.Report("Amplifier on fire", severity);
        // Running the queue lets the report reach the window's error handler.
        Dispatcher.UIThread.RunJobs();

        var toasts = Find<ToastHost>().GetVisualDescendants().OfType<Toast>();
        bool toastShown = toasts.Any(t => t.Content as string == "Amplifier on fire");
        // A minor error gives a toast and no dialog, and a fatal one gives the reverse.
        Assert.Equal(severity != ErrorSeverity.Fatal, toastShown);
        Assert.Equal(severity == ErrorSeverity.Fatal, WindowManager.DialogManager.ActiveDialog != null);
    }
}
