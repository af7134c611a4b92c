/*
 * Starts the desktop app by setting up logging, running the Avalonia UI until it closes, then
 * calling the software installer. Exceptions from either step are logged as fatal instead of
 * rethrown, and logging is shut down in every case.
 */
using System;
using GARTALIN.Helpers;
using System.Runtime.InteropServices;

using Avalonia;
using Avalonia.Logging;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.ReactiveUI;

using Serilog;
using GARTALIN.UI;
using GARTALIN.Updater;

namespace GARTALIN.Desktop;

internal class Program
{
    [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Auto)]
    private static extern nint MessageBox(nint hWnd, String text, String caption, uint type);

    [STAThread]
    public static void Main(string[] args)
    {
        Logging.InitialiseLogging(Constants.LOG_STORAGE);

        Log.Information("[== GARTALIN Start ==]");
        try
        {
            // This call blocks until the UI lifetime ends, so the installer runs only after the
            // app closes and only if no exception was thrown here.
            BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
            SoftwareManager.RunSoftwareInstaller();
        }
        catch (Exception ex)
        {
            Serilog.Log.Fatal(ex, "[FATAL] A fatal exception has occured.");
        }
        finally
        {
            Log.Information("[== GARTALIN End==]");
            Logging.CloseConsoleWriters();

            // Kept last so the end marker and any fatal entry reach the sinks before exit.
            Log.CloseAndFlush();
        }
    }

    /// <summary>
    /// Avalonia's own log messages at Warning level and above go to trace output, not Serilog.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace(LogEventLevel.Warning)
            .UseReactiveUI();
}
