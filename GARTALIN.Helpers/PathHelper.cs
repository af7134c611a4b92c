using System.Diagnostics;

namespace GARTALIN.Helpers;

public static class PathHelper
{
    /// <summary>
    /// Opens url in the system browser: xdg-open on Linux, open on a Mac, the shell on Windows.
    /// </summary>
    public static void OpenBrowser(string url)
    {
        ProcessStartInfo startInfo;
        if (SystemInfo.IsWindows())
        {
            startInfo = new ProcessStartInfo(url) { UseShellExecute = true };
        }
        else
        {
            startInfo = new ProcessStartInfo(SystemInfo.IsMac() ? "open" : "xdg-open") { UseShellExecute = false };
            startInfo.ArgumentList.Add(url);
        }

        Process.Start(startInfo);
    }
}
