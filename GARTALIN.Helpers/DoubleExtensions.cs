using System.Globalization;

namespace GARTALIN.Helpers;

public static class DoubleExtensions
{
    /// <summary>
    /// Formats a value with the given decimals; with bigToSmall, thousands are shown with a "k", e.g. 2000 → "2k".
    /// </summary>
    public static string FormatDoubleToString(this double value, int decimals = 2, bool bigToSmall = false)
    {
        string suffix = "";
        if (bigToSmall && Math.Abs(value) >= 1000)
        {
            value /= 1000;
            suffix = "k";
        }

        return Math.Round(value, decimals).ToString(decimals > 0 ? "0." + new string('#', decimals) : "0", CultureInfo.InvariantCulture) + suffix;
    }
}
