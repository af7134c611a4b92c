/*
 * One entry of the remote firmware list, also stored as a local record in the config. An entry is
 * identified by device type, version, file name and MD5 checksum.
 */
using GARTALIN.Core.Devices;
using Newtonsoft.Json;

namespace GARTALIN.Updater
{
    public class FirmwareVersion
    {
        public MzDeviceTypes DeviceType { get; set; }

        [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
        public Version Version { get; set; } = new Version();
        public string LocalFileName { get; set; } = string.Empty;
        public string MD5_Checksum { get; set; } = string.Empty;
    }
}
