namespace GARTALIN.Helpers;

/// <summary>
/// Application-wide constants. Folders and URLs come from settings (environment variables) so that a run
/// or a test can point them at this machine:
/// GARTALIN_DATA_DIR (data root), GARTALIN_UPDATE_URL (update server) and GARTALIN_SITE_URL (about pages).
/// </summary>
public static class Constants
{
    /// <summary>
    /// Units the level meters and thresholds can be shown in.
    /// </summary>
    public enum LevelDisplayUnit
    {
        Decibels,
        Volts,
        VoltsPerRpfn,
        VoltsRms,
        MilliwattsInto
    }

#if DEBUG
    public static readonly bool IS_DEBUG = true;
#else
    public static readonly bool IS_DEBUG = false;
#endif

    public const string CONFIG_VERSION = "1.0";

    private static readonly string DATA_ROOT = Setting("GARTALIN_DATA_DIR",
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARTALIN"));

    private static readonly string UPDATE_URL = WithSlash(Setting("GARTALIN_UPDATE_URL", "http://127.0.0.1:8765/"));
    private static readonly string SITE_URL = WithSlash(Setting("GARTALIN_SITE_URL", UPDATE_URL));

    // Data folders, created on first use.
    public static readonly string LOG_STORAGE = Folder("logs");
    public static readonly string FILE_LOCATION_CONFIG = Path.Combine(Folder(""), "config.json");
    public static readonly string FILE_LOCATION_SYSTEM_FIRMWARE = Folder("firmware");
    public static readonly string FILE_LOCATION_SYSTEM_TEMP = Folder("temp");

    // Update server: JSON lists and the base URLs a file name is joined onto.
    public static readonly string APP_URL_VERSIONS = UPDATE_URL + "versions.json";
    public static readonly string APP_URL_FIRMWARE_LIST = UPDATE_URL + "firmware.json";
    public static readonly string APP_URL_FIRMWARE = UPDATE_URL + "firmware/";
    public static readonly string APP_URL_WINDOWS = UPDATE_URL + "windows/";
    public static readonly string APP_URL_MAC = UPDATE_URL + "mac/";

    // About pages.
    public static readonly string CONTACT_URL = SITE_URL + "contact";
    public static readonly string PRIVACY_URL = SITE_URL + "privacy";
    public static readonly string TERMS_URL = SITE_URL + "terms";
    public static readonly string EULA_URL = SITE_URL + "eula";

    public static readonly List<DisplayUnitOption> InputDisplayUnits =
    [
        new(LevelDisplayUnit.Decibels, "dB"),
        new(LevelDisplayUnit.Volts, "dBu"),
        new(LevelDisplayUnit.VoltsPerRpfn, "dBV"),
        new(LevelDisplayUnit.VoltsRms, "V"),
        new(LevelDisplayUnit.MilliwattsInto, "mW")
    ];

    public static readonly List<DisplayUnitOption> OutputDisplayUnits =
    [
        new(LevelDisplayUnit.Decibels, "dB"),
        new(LevelDisplayUnit.Volts, "dBu"),
        new(LevelDisplayUnit.VoltsPerRpfn, "dBV"),
        new(LevelDisplayUnit.VoltsRms, "V"),
        new(LevelDisplayUnit.MilliwattsInto, "W")
    ];

    private static string Setting(string name, string fallback)
    {
        string? value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrWhiteSpace(value) ? fallback : value;
    }

    private static string WithSlash(string url) => url.EndsWith('/') ? url : url + "/";

    private static string Folder(string name)
    {
        string path = Path.GetFullPath(Path.Combine(DATA_ROOT, name));
        Directory.CreateDirectory(path);
        return path;
    }
}
