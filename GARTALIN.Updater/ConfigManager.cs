/*
 * Loads the shared AppConfig from a JSON file the first time Config is read. When no file exists,
 * it creates a default config and writes it to disk. Save writes the config back and then raises
 * OnConfigChanged. Both Load and Save apply the configured language to the localiser.
 */
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using Newtonsoft.Json;

namespace GARTALIN.Updater
{
    public static class ConfigManager
    {
        private static readonly string _filePath = Constants.FILE_LOCATION_CONFIG;
        private static AppConfig? _config = null;
        private static readonly object _lock = new object();

        public static AppConfig Config
        {
            get
            {
                if (_config == null)
                {
                    lock (_lock)
                    {
                        Load();
                    }
                }
                return _config!;
            }
        }

        public static event Action? OnConfigChanged;

        public static void Load()
        {
            if (!File.Exists(_filePath))
            {
                // _config is set before Save runs, so Save's read of Config finds it non-null and
                // does not call Load again.
                _config = new AppConfig();
                Save();
                return;
            }

            try
            {
                string json = File.ReadAllText(_filePath);
                // A file holding the literal null makes DeserializeObject return null, so the
                // fallback keeps _config non-null.
                _config = JsonConvert.DeserializeObject<AppConfig>(json) ?? new AppConfig();
                Localiser.Instance.ChangeLanguage(Config.Language);
            }
            catch (Exception ex)
            {
                ErrorManager.Report(ex, "Failed to load config: " + ex.Message, ErrorSeverity.Medium);
                // A file that cannot be read or parsed is replaced by defaults in memory only. The
                // file on disk stays as it is until the next Save.
                _config = new AppConfig();
            }
        }

        public static void Save()
        {
            Localiser.Instance.ChangeLanguage(Config.Language);

            string json = JsonConvert.SerializeObject(Config, Formatting.Indented);
            File.WriteAllText(_filePath, json);

            OnConfigChanged?.Invoke();
        }
    }
}
