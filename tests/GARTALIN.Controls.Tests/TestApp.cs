using Avalonia;
using Avalonia.Headless;
using Avalonia.Themes.Simple;
using GARTALIN.Controls.Tests;

[assembly: AvaloniaTestApplication(typeof(TestApp))]

namespace GARTALIN.Controls.Tests;

public class TestApp : Application
{
    /// <summary>
    /// The tests need a theme so that stock controls such as Window and TextBox get templates.
    /// </summary>
    public override void Initialize() => Styles.Add(new SimpleTheme());

    /// <summary>
    /// Headless platform, so UI tests run without a display.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
