/*
 * Checks localisation in two ways. Saving a language choice must update bound text and indexer
 * lookups, falling back to English for an unknown name. Every translated resource set must hold
 * each neutral key, non-empty, and use the {0} placeholder where the neutral text does. A module
 * initializer points the data folder at a new temp directory, so the config that Choose saves goes
 * there.
 */
using System.Collections;
using System.ComponentModel.Design;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using Avalonia.Controls;
using Avalonia.Data;
using GARTALIN.Updater;
using Xunit;

namespace GARTALIN.Localisation.Tests;

public class LanguageSwitchTests
{
    [ModuleInitializer]
    internal static void UseTempDataDir() =>
        Environment.SetEnvironmentVariable("GARTALIN_DATA_DIR", Directory.CreateTempSubdirectory("gartalin-loc-").FullName);

    // What SettingsPanelViewModel.SelectedLanguage does: write the choice into the config and save it.
    private static void Choose(string language)
    {
        ConfigManager.Config.Language = language;
        ConfigManager.Save();
    }

    [Fact]
    public void ChoosingALanguageChangesLocalisedText()
    {
        var text = new TextBlock();
        // The binding the extension provides updates the TextBlock when the language changes,
        // without binding again.
        text.Bind(TextBlock.TextProperty, (IBinding)new LocaliseExtension("MENU_Settings").ProvideValue(new ServiceContainer()));

        Choose("Deutsch");
        Assert.Equal("Einstellungen", text.Text);
        Assert.Equal("Das Firmware-Update ist fehlgeschlagen.", Localiser.Instance["Update_FailedMsg"]);

        // An unknown language name gives the English texts.
        Choose("Klingon");
        Assert.Equal("Settings", text.Text);
        Assert.Equal("Update failed", Localiser.Instance["Update_Failed"]);
    }

    [Fact]
    public void EveryLanguageHasEveryKeyWithItsPlaceholders()
    {
        var resources = new ResourceManager("GARTALIN.Localisation.Language", typeof(Localiser).Assembly);
        var neutral = resources.GetResourceSet(CultureInfo.InvariantCulture, true, false)!;
        // The neutral set is the reference each language is compared against, so "en" is skipped.
        foreach (var code in Localiser.Languages.Values.Where(c => c != "en"))
        {
            // Passing tryParents as false means each culture's own set must exist. A key missing
            // from it gives null and fails the non-empty check.
            var set = resources.GetResourceSet(new CultureInfo(code), true, false);
            Assert.NotNull(set);
            foreach (DictionaryEntry entry in neutral)
            {
                var text = set.GetString((string)entry.Key);
                Assert.False(string.IsNullOrEmpty(text), $"{code}: {entry.Key}");
                Assert.Equal(((string)entry.Value!).Contains("{0}"), text.Contains("{0}"));
            }
        }
    }
}
