using Avalonia;
using Avalonia.Headless;
using Avalonia.Media;
using Avalonia.Themes.Simple;
using GARTALIN.Theme;
using GARTALIN.Theme.Tests;

[assembly: AvaloniaTestApplication(typeof(TestApp))]

namespace GARTALIN.Theme.Tests;

/// <summary>The app's styles as App.axaml sets them: SimpleTheme, then ThemeIndex; text is really laid out and drawn.</summary>
public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new SimpleTheme());
        Styles.Add(new ThemeIndex());
    }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>()
        .UseSkia()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
        .With(new FontManagerOptions { DefaultFamilyName = "avares://GARTALIN.Theme/Fonts/Roboto#Roboto" });
}
