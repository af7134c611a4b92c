/*
 * Maps device models to numeric identifiers, with UNKNOWN as zero.
 */
namespace GARTALIN.Core.Devices;

public enum MzDeviceTypes
{
    UNKNOWN = 0,
    MZ140DX = 0x5165,
}
