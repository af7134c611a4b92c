/*
 * Works out once, when SystemInfo is first used, which operating system the program runs on, and
 * each check compares against that stored value. A GARTALIN_PLATFORM name is matched ignoring
 * case, so "mac" selects Mac.
 */
using System.Runtime.InteropServices;

namespace GARTALIN.Helpers;

public enum OsType
{
    Unknown,
    Windows,
    Mac,
    Linux
}

/// <summary>
/// The platform the program runs on. The setting GARTALIN_PLATFORM (Windows, Mac or Linux) overrides it.
/// </summary>
public static class SystemInfo
{
    public static OsType Os { get; } = Detect();

    public static bool IsWindows() => Os == OsType.Windows;
    public static bool IsMac() => Os == OsType.Mac;
    public static bool IsLinux() => Os == OsType.Linux;

    private static OsType Detect()
    {
        // An unset variable gives null, which TryParse rejects, so runtime detection runs.
        if (Enum.TryParse(Environment.GetEnvironmentVariable("GARTALIN_PLATFORM"), true, out OsType forced))
        {
            return forced;
        }

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return OsType.Windows;
        }
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            return OsType.Mac;
        }
        // On any other platform Os is Unknown and all three checks return false.
        return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? OsType.Linux : OsType.Unknown;
    }
}
