using Serilog;

namespace GARTALIN.Helpers;

/// <summary>
/// How serious a reported error is, from least to most.
/// </summary>
public enum ErrorSeverity
{
    Info,
    Minor,
    Low,
    Medium,
    Warning,
    Error,
    Fatal
}

/// <summary>
/// Central place errors are reported to: each report is logged and raised through <see cref="OnErrorOccurred"/>.
/// </summary>
public static class ErrorManager
{
    public static event Action<Exception, ErrorSeverity>? OnErrorOccurred;

    public static void Report(string message, ErrorSeverity severity = ErrorSeverity.Error)
    {
        Report(new Exception(message), message, severity);
    }

    public static void Report(Exception ex, ErrorSeverity severity = ErrorSeverity.Error)
    {
        Report(ex, ex.Message, severity);
    }

    public static void Report(Exception ex, string message, ErrorSeverity severity = ErrorSeverity.Error)
    {
        Log.Write(ToLogLevel(severity), ex, "[{Severity}] {Message}", severity, message);
        OnErrorOccurred?.Invoke(ex, severity);
    }

    private static Serilog.Events.LogEventLevel ToLogLevel(ErrorSeverity severity) => severity switch
    {
        ErrorSeverity.Info => Serilog.Events.LogEventLevel.Information,
        ErrorSeverity.Minor or ErrorSeverity.Low or ErrorSeverity.Medium or ErrorSeverity.Warning => Serilog.Events.LogEventLevel.Warning,
        ErrorSeverity.Error => Serilog.Events.LogEventLevel.Error,
        _ => Serilog.Events.LogEventLevel.Fatal,
    };
}
