/*
 * Checks the zone, settings and about panels. Zone input choices and DIP-switch modes come from
 * the simulated unit through ZonePanelViewModel. Settings choices are written to
 * Constants.FILE_LOCATION_CONFIG and re-label the panel or convert level meters. A factory reset
 * waits for an answer in the DialogManager's dialog, and the about button hands its URL to
 * xdg-open.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using GARTALIN.Controls.Dialogs;
using GARTALIN.Core;
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using GARTALIN.UI.Helpers;
using GARTALIN.UI.ViewModels.Panels;
using GARTALIN.Updater;
using USB.Core.Devices;
using Xunit;

namespace GARTALIN.UI.Tests;

public class RoutingSettingsAboutTests : UnitTestBase
{
    /// <summary>
    /// Raises the routed click directly, so the button's handlers run without layout, hit testing
    /// or pointer input.
    /// </summary>
    private static void Click(Button button) => button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

    [AvaloniaFact]
    public void Input_source_choice_is_written_to_the_unit_and_shown_as_it_reports()
    {
        Connect();
        var vm = new ZonePanelViewModel();
        // On a fresh connection input 2 reads as analogue.
        Assert.True(vm.IsInput2Analogue);

        vm.IsInput2Analogue = false;

        Assert.False(vm.IsInput2Analogue);
        // Switching input 2 leaves input 1 analogue.
        Assert.True(vm.IsInput1Analogue);
        // Connecting again builds state from the unit, so the new view model shows what the unit
        // reports.
        Connect();
        Assert.False(new ZonePanelViewModel().IsInput2Analogue);
    }

    [AvaloniaTheory]
    [InlineData(0b0000_0000, "8Ω", "8Ω", false, false, false)]
    [InlineData(0b0100_1101, "4Ω", "70V", false, true, true)]
    [InlineData(0b0000_0010, "100V", "8Ω", true, false, false)]
    public void Dip_switch_word_gives_the_zone_modes(short word, string out1, string out2, bool hiZ1, bool hiZ2, bool mono)
    {
        // The word is set before Connect so that the unit reports it when the zone view model
        // reads it.
        SimulatedUnit.DipSwitches = word;
        Connect();

        var vm = new ZonePanelViewModel();

        Assert.Equal((out1, out2, hiZ1, hiZ2, mono), (vm.Output1Mode, vm.Output2Mode, vm.Output1IsHiZ, vm.Output2IsHiZ, vm.InputRoutingEnabled));
    }

    [AvaloniaFact]
    public void Language_chosen_in_settings_is_saved_and_the_panel_follows()
    {
        var panel = new SettingsPanel();
        var window = new Window { Content = panel };
        window.Show();

        // Setting SelectedItem on the first ComboBox in the settings panel is enough to save the
        // language and re-label the panel.
        window.GetVisualDescendants().OfType<ComboBox>().First().SelectedItem = "Deutsch";

        Assert.Contains("\"Language\": \"Deutsch\"", File.ReadAllText(Constants.FILE_LOCATION_CONFIG));
        // The panel shows "Sprache" without being rebuilt, so its texts follow the language
        // change.
        Assert.Contains(window.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "Sprache");
        window.Close();
    }

    [AvaloniaFact]
    public void Display_unit_chosen_in_settings_is_saved_and_converts_the_meters()
    {
        // Both monitors exist before the unit change, so they must react to it rather than read
        // the setting when they are made.
        var input = new LevelMonitorViewModel(0, 0.0, true);
        var output = new LevelMonitorViewModel(0, -36.0, false);
        var vm = new SettingsPanelViewModel();
        Assert.Equal(0, input.Level);
        var changed = new List<string?>();
        input.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        vm.SelectedInputDisplayUnit = vm.InputDisplayUnits.Single(u => u.DisplayUnit == Constants.LevelDisplayUnit.Volts);
        vm.SelectedOutputDisplayUnit = vm.OutputDisplayUnits.Single(u => u.DisplayUnit == Constants.LevelDisplayUnit.VoltsRms);

        Assert.Equal(10, input.Level);                 // 0 dB on an input is +10 dBu
        Assert.Contains(nameof(input.UnitType), changed);
        Assert.Contains(nameof(input.Level), changed);
        Assert.Equal(0.775, output.Level, 0.001);      // -36 dB on an output is 0 dBu, 0.775 V
        // The Volts choice for inputs is saved in the config file as the number 1.
        Assert.Contains("\"InputDisplayUnit\": 1", File.ReadAllText(Constants.FILE_LOCATION_CONFIG));
    }

    [AvaloniaTheory]
    [InlineData("YES")]
    [InlineData("NO")]
    public void Reset_device_asks_and_resets_the_unit_only_on_yes(string answer)
    {
        Connect();
        // This only shows the question dialog; the pressed answer decides what reaches the unit.
        new SettingsPanelViewModel().OnResetDeviceToFactoryDefaults();
        var dialog = Assert.IsType<Dialog>(WindowManager.DialogManager.ActiveDialog);

        Click(dialog.ActionButtons.Single(b => (string?)b.Content == answer));

        // The reset ends with a restart, which takes the unit off the bus for a while.
        Assert.Equal(answer == "NO", SimulatedUnit.Online);
        // Either answer closes the dialog.
        Assert.Null(WindowManager.DialogManager.ActiveDialog);
    }

    [AvaloniaFact]
    public void About_button_opens_its_link_in_the_browser()
    {
        // A stand-in xdg-open first in PATH records the URL it is handed.
        var bin = Directory.CreateTempSubdirectory("gartalin-browser-").FullName;
        var record = Path.Combine(bin, "url");
        // The script writes its first argument to the record file; the path is single-quoted
        // inside the script.
        File.WriteAllText(Path.Combine(bin, "xdg-open"), $"#!/bin/sh\necho \"$1\" > '{record}'\n");
        File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        // Putting the folder first in PATH makes this xdg-open the one found.
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            var panel = new AboutPanel();
            Click(panel.GetLogicalDescendants().OfType<Button>().First());

            // The browser launch finishes on its own time, so the test polls until the record
            // holds a non-empty line.
            WaitFor(() => File.Exists(record) && File.ReadAllText(record).Trim().Length > 0);
            Assert.Equal(Constants.CONTACT_URL, File.ReadAllText(record).Trim());
        }
        finally
        {
            // PATH is restored even when an assertion fails, so later tests search the usual
            // folders.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
