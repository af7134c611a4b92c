/*
 * One entry of the remote application version list. SoftwareManager drops any entry whose Platform
 * differs from the running OS. ToString returns only the version, for example "1.4.2".
 */
using GARTALIN.Helpers;
using Newtonsoft.Json;

namespace GARTALIN.Updater
{
    public class SoftwareVersion
    {
        public OsType Platform { get; set; }

        [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
        public Version Version { get; set; } = new Version();
        public string FileName { get; set; } = string.Empty;
        public string MD5_Checksum { get; set; } = string.Empty;

        public override string ToString()
        {
            return Version.ToString();
        }
    }
}
