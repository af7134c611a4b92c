using Serilog;

namespace GARTALIN.Helpers;

/// <summary>
/// Sets up Serilog: a daily log file in the log folder, plus the console.
/// </summary>
public static class Logging
{
    public static void InitialiseLogging(string logStorage)
    {
        Directory.CreateDirectory(logStorage);
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .WriteTo.Console()
            .WriteTo.File(Path.Combine(logStorage, "log-.txt"), rollingInterval: RollingInterval.Day, retainedFileCountLimit: 14)
            .CreateLogger();
    }

    /// <summary>
    /// Flushes what is still buffered in the console writers before the logger closes.
    /// </summary>
    public static void CloseConsoleWriters()
    {
        Console.Out.Flush();
        Console.Error.Flush();
    }
}
