using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;

[assembly: AvaloniaTestApplication(typeof(GARTALIN.UI.Tests.TestApp))]
// One application and dispatcher for all tests, as the program has: its singletons (DeviceManager and the
// USB monitor behind it, WindowManager) are made once and report on the dispatcher they were made on.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GARTALIN.UI.Tests;

/// <summary>
/// The program's own App, on the headless platform, with data kept in a temporary folder.
/// </summary>
public static class TestApp
{
    [ModuleInitializer]
    internal static void UseTempData()
    {
        Environment.SetEnvironmentVariable("GARTALIN_DATA_DIR",
            Path.Combine(Path.GetTempPath(), "gartalin-ui-tests-" + Environment.ProcessId));
        // A free loopback port: nothing listens there, so update checks fail fast instead of waiting,
        // except while UpdateTests run the update-server stand-in on it.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        Environment.SetEnvironmentVariable("GARTALIN_UPDATE_URL", $"http://127.0.0.1:{((System.Net.IPEndPoint)probe.LocalEndpoint).Port}/");
        probe.Stop();
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UseSkia()
            .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false })
            .WithInterFont()
            .UseReactiveUI();
}
