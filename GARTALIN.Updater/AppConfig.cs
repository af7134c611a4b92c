/*
 * Holds the user settings that ConfigManager reads from and writes to a JSON file. Any field
 * missing from the file keeps the default set here.
 */
using GARTALIN.Helpers;
using GARTALIN.Localisation;
using Newtonsoft.Json;

namespace GARTALIN.Updater
{
    public class AppConfig
    {
        public Constants.LevelDisplayUnit InputDisplayUnit;
        public Constants.LevelDisplayUnit OutputDisplayUnit;

        /// <summary>
        /// The converter writes the version as a dotted string such as "1.2.0" rather than as a
        /// JSON object.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
        public Version ConfigVersion { get; set; } = new Version(Constants.CONFIG_VERSION);
        public string Language { get; set; } = Localiser.Instance.DEFAULT_LANG;
        public List<FirmwareVersion> LocalFirmwareVersions { get; set; } = [];
        public bool EQ_ShowAllBands { get; set; } = true;
    }
}
